using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using log4net;

using Npgsql;

using muWrapper;

using SYVELIO;
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Linq;

namespace MoRE.Rechenkern
{
    /// <summary>
    /// Rechenkern
    /// </summary>
    public partial class Rechenkern : IDisposable
    {
        /// <summary>
        /// These fields cache the log4net IsXxxEnabled results. They are filled once in the
        /// constructor.
        /// </summary>
        private bool
            // Abgekupfert aus m_logger.Info, da diese Methode (IsInfoEnabled) sehr oft aufgerufen wird, zum Beispiel in "Rechne"
            m_logDebugEnabled,
            m_logErrorEnabled,
            m_logInfoEnabled,
            m_logWarnEnabled;

        /// <summary>
        /// Absolute tolerance for comparing double values. Differences below 1E-10 count as equal.
        /// </summary>
        private const double m_TOLERANZ = 1E-10;
        /// <summary>
        /// The base variant id is kept as a string, "1", not as a number.
        /// </summary>
        public const string m_BASISVARIANTE = "1";

        #region Eigenschaften "Ein"

        /// <summary>
        /// der Name des Rechenstapels, '-' nicht erlaubt
        /// </summary>
        public string EinRechenstapel
        {
            get; set;
        }

        /// <summary>
        /// alle betreffenden Berechnungsjahre
        /// </summary>
        public List<int> EinBerechnungsjahre
        {
            get; set;
        }

        /// <summary>
        /// alle betreffenden Einzugsgebiete
        /// </summary>
        public List<long> EinEinzugsgebiete
        {
            get; set;
        }

        /// <summary>
        /// MySql oder PostgresSql oder OleDb oder ODBC
        /// </summary>
        public string EinDBProvider
        {
            get; set;
        }

        /// <summary>
        /// SQL-Verbindungsparameter
        /// </summary>
        public string EinSQLVerbindungsString
        {
            get; set;
        }

        /// <summary>
        /// die Datenbank-Fabrik
        /// </summary>
        public DBFactory EinDatenbank
        {
            set
            {
                // Write-only: the given factory replaces the one made at construction, along with
                // any settings made on it, such as FehlerMeldungAusgeben.
                m_DB = value;
            }
        }

        /// <summary>
        /// Ausführliches Protokoll erwünscht? Kostet Zeit und Speicher.
        /// </summary>
        public bool EinProtokollAusfuehrlich
        {
            get; set;
        }

        /// <summary>
        /// Diese Stoffe rechnen / protokollieren. Nur von Belang bei Gewerk = STOFF.
        /// Wenn die Liste leer ist, werden alle Stoffvariablen bzw. die gesamten Rechenwege für die Protokollierung berücksichtigt. 
        /// </summary>
        public HashSet<string> EinStoffFilter
        {
            get; set;
        }

        /// <summary>
        /// der Fortschrittsbalken
        /// </summary>
        public ProgressBar EinProgressBar
        {
            get; set;
        }

        /// <summary>
        /// diese Bilanzzeiträume rechnen
        /// </summary>
        public List<string> EinBilanzzeitraeume
        {
            get; set;
        }

        /// <summary>
        /// id_rechenlauf, dessen Zeitreihenvariablen für Bilanzzeitraumbildung herangezogen werden. 
        /// </summary>
        public string EinBilanzzeitraumRechenlauf
        {
            get; set;
        }

        /// <summary>
        /// id_ergebnissatz, dessen Zeitreihenvariablen für Bilanzzeitraumbildung herangezogen werden.
        /// </summary>
        public int EinBilanzzeitraumErgebnissatz
        {
            get; set;
        }

        /// <summary>
        /// der Szenario-Name
        /// </summary>
        public string EinSzenarioName
        {
            get; set;
        }

        /// <summary>
        /// Szenario-Art
        /// </summary>
        public int EinSzenarioArt
        {
            get; set;
        }

        /// <summary>
        /// das Sprachkonstrukt zur Übersetzung der MORE-Messages
        /// </summary>
        public Dolmetscher EinDol
        {
            get; set;
        }

        /// <summary>
        /// wer ist angemeldet
        /// </summary>
        public string Anwender
        {
            get; set;
        }

        #endregion Eigenschaften "Ein"

        #region Eigenschaften "Aus"

        /// <summary>
        /// die Auskunft, ob alles in Ordnung ist, oder nix
        /// war, oder einen Fehler gab
        /// </summary>
        public string AusStatus
        {
            get; private set;
        }

        /// <summary>
        /// wenn nicht 0, gab es Warnungen
        /// </summary>
        public long AusWarnungen
        {
            get { return m_nWarnungen; }
        }

        /// <summary>
        /// die Anzahl der Fehler
        /// </summary>
        public long AusFehler
        {
            get { return m_nFehler; }
        }

        /// <summary>
        /// wer hat abgebrochen (wenn es denn geschah)
        /// </summary>
        public AbbruchKlasse AusAbbruch
        {
            get; set;
        }

        /// <summary>
        /// die im Rechenstapel insgesamt vorkommenden Stoffgruppen-Namen (plus Wasser)
        /// </summary>
        public List<string> AusStoffGruppen
        {
            get
            {
                // A new sorted copy is built on each get. Callers cannot change the kernel's set
                // through it, and the order does not depend on the HashSet.
                List<string> l = new List<string>();
                foreach (string gruppenname in m_StoffgruppenVerwendet)
                {
                    l.Add(gruppenname);
                }
                l.Sort();
                return l;
            }
        }

        /// <summary>
        /// die im Rechenstapel insgesamt vorkommenden Stoffe
        /// </summary>
        public List<string> AusStoffe
        {
            get
            {
                // Distinct is needed because m_StoffeVerwendet is a List and may hold the same
                // substance more than once.
                List<string> l = m_StoffeVerwendet.Distinct().ToList();
                l.Sort();
                return l;
            }
        }

        #endregion Eigenschaften "Aus"

        #region Member: Datenbank

        /// <summary>
        /// A separate factory from m_DB. The EinDatenbank setter replaces only m_DB, so m_DBPara
        /// keeps its own settings.
        /// </summary>
        private DBFactory m_DBPara = new DBFactory();
        private DBFactory m_DB = new DBFactory();

        private DbCommand
            m_CmdEingangsDatenFlaechenJahrLesen,
            m_CmdEingangsDatenPQJahrLesen,
            m_CmdProtokollSchreiben,
            m_CmdErgebnisse,
            m_CmdErgAbflussBaum;

        private string
            m_SQLEingangsDatenFlaechenJahr,
            m_SQLEingangsDatenPQJahr;

        #endregion Member: Datenbank

        #region Member: Parser

        /// <summary>
        /// All formulas go through one parser in double mode. Variables defined on it stay defined
        /// across formulas.
        /// </summary>
        private Parser m_Parser = new Parser(Parser.EBaseType.tpDOUBLE);

        #endregion Member: Parser

        #region Member: Zeiten und Datenrestriktionen

        /// <summary>
        /// Years are kept as strings here, while EinBerechnungsjahre holds ints.
        /// </summary>
        private List<string> m_Zeiten = new List<string>(); // die zu berechnenden Jahre im Rechenlauf

        #endregion Member: Zeiten und Datenrestriktionen

        #region Member: Variablen
        // alle Variablen allen Namen zuordnen
        private Dictionary<string, string> m_VariablenNamen = new Dictionary<string, string>(1000);

        // die Variablen, die Zeitabhängig bestimmt werden, aber denen kein Stoff zugewiesen ist
        //   für diese sind Berechnungen mit FME, AME und LF nicht zulässig
        //   (das sind z.B. Bilanzzeitraum-Variablen)
        private HashSet<string> m_ZeitabhaengigeVariablenOhneStoffbezug = new HashSet<string>();

        #endregion Member: Variablen

        #region Member: Rechenwege und Formeln

        private List<RechenwegInfo> m_Rechenwege = new List<RechenwegInfo>();
        private List<RechenschrittInfo> m_Rechenschritte = new List<RechenschrittInfo>();
        private Dictionary<long, FormelInfo> m_Formeln = new Dictionary<long, FormelInfo>(1000);

        #endregion Member: Rechenwege und Formeln

        #region Member: Eingangsdaten

        // 1.) alle Flächenbezogenen Eingangsdaten in einer Liste
        private Dictionary<int, List<EingangsDatum>> m_EingangsDatenZuFlaechen = new Dictionary<int, List<EingangsDatum>>(5000);

        // 2.) alle modellkonstanten Eingangsdaten in einer Liste
        private List<EingangsDatum> m_EingangsDatenModellkonstanten = new List<EingangsDatum>(100);

        // 3.) alle punktquellenbezogenen Eingangsdaten nach Punktquellen geordnet
        private Dictionary<int, List<EingangsDatum>> m_EingangsDatenZuPunktquellen = new Dictionary<int, List<EingangsDatum>>(5000);

        #endregion Member: Eingangsdaten

        #region Member: Varianten in Eingangsdaten

        // alle Variablen und Variablenfamilien-Aggregate           
        private Dictionary<string, double> m_alleVariablen = new Dictionary<string, double>(1000);

        // Diese Varianten haben Eingangsdaten eines zugewiesenen Variablenmetadatums, alle anderen gibt es nicht
        private HashSet<string> m_VariantenInEingangsdaten = new HashSet<string>();

        #endregion Member: Varianten in Eingangsdaten

        #region Member: Variablenfamilien

        // hier kommen alle Variablenfamilien hin, die angefordert wurden, und ganz speziell
        // deren Aggregatvariablen
        private List<Variablenfamilie> m_Variablenfamilien = new List<Variablenfamilie>(1000);

        // die Namen der Variablenfamilien
        private HashSet<string> m_VariablenfamilienNamen = new HashSet<string>();

        #endregion Member: Variablenfamilien

        #region Member: Stoffgruppen & Stoffe

        // alle Stoffgruppen in VARiablen, die das Metadatum-Gewerk "STOFF", aber nicht "AME" haben
        private List<StoffInfo> m_StoffgruppenKomplett = new List<StoffInfo>();

        // verwendete Stoffgruppen (am Ende der Rechnung) hier eintragen
        private HashSet<string> m_StoffgruppenVerwendet = new HashSet<string>();

        // verwendete Stoffe (am Ende der Rechnung) hier eintragen
        private List<string> m_StoffeVerwendet = new List<string>();

        #endregion Member: Stoffgruppen & Stoffe

        #region Member: Variablenmetadatum

        private Dictionary<string, VariablenMetadatum> m_MetadatenZuVariablen = new Dictionary<string, VariablenMetadatum>();

        /// <summary>
        /// The set of variable names, used for membership tests only.
        /// </summary>
        private HashSet<string> m_SaemtlicheVariablen = new HashSet<string>();

        #endregion Member: Variablenmetadatum

        #region Member: Formeln

        // findet alle Bezeichner in einer Formel, auf die keine öffnende Klammer folgt (also keine Funktionsnamen)
        private Regex m_RegExFormel = new Regex(@"\b[A-Za-z_]\w*(?!\s*\()\b", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        // die müssen für sich selbst und sowieso separat geprüft werden
        private readonly HashSet<string> m_SchluesselWorte = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "and", "or", "xor", "NaN" };
        #endregion Member: Formeln

        #region Member: Stuff

        /// <summary>
        /// Measures run time. A single instance serves the whole object, so it must be reset
        /// between runs if times are to be separate.
        /// </summary>
        private Stopwatch m_StoppUhr = new Stopwatch();
        #endregion Member: Stuff

        #region Member: Protokoll
        // alle schönen Datenbanken zählen immer ab 1
        private long
            m_RechenlaufId = 1,
            m_ProtokollSchritt = 1;

        /// <summary>
        /// One detail log object per instance. It is filled only as far as the detailed-log setting
        /// allows.
        /// </summary>
        private ProtokollDetail m_Protokoll = new ProtokollDetail();

        #endregion Member: Protokoll

        /// <summary>
        /// Zähler für Warnungen, Fehler und Formeln
        /// </summary>
        private long m_nWarnungen = 0, m_nFehler = 0, m_nFormeln = 0;

        #region Member: Bilanzzeitraum

        // wenn TRUE, dann liegen Bilanzzeitraeume vor und es wird daraus gerechnet
        private bool m_fgBilanzzeitraum = false;
        /// <summary>
        /// Keyed by balance-period name, so each name maps to only one Bilanzzeitraum.
        /// </summary>
        private Dictionary<string, Bilanzzeitraum> m_Bilanzzeitraeume = new Dictionary<string, Bilanzzeitraum>();
        private HashSet<string> m_BilanzzeitraumVariablen = new HashSet<string>();
        // Anzahl Definitionen zu Bilanzzeitraumvariablen (sollte 1 sein, weil ansonsten Unentschieden ist)
        private Dictionary<string, int> m_BilanzzeitraumVariablenMitAnzahl = new Dictionary<string, int>();

        // alle Daten mit Ergebnissatznummer und id_rechenvariante (und die anderen Dinge)
        private List<BilanzzeitraumDatum> m_BilanzzeitraumDaten;
        private int m_BilanzzeitraumRechenstapelId;

        #endregion Member: Bilanzzeitraum

        #region Member: Einzugsgebiete
        /// <summary>
        /// A HashSet, so repeated catchment ids are held only once.
        /// </summary>
        private HashSet<long> m_BzrEzgSel = new HashSet<long>(1000); // enthält die zu rechnenden Einzugsgebiete
        #endregion Member: Einzugsgebiete

        #region Member: Ein- und Ausgabestrings
        private string
            m_Einzugsgebiete;
        #endregion Member: Ein- und Ausgabestrings

        #region Member: Ergebnisse
        // die Ergebnisdatei
        private FileStream
            m_ErgebStream = null;
        private string
            m_ErgebTmpPfad;

        // die Ergebnisse hebe ich hier auf
        private List<RechenlaufErgebnis>
            m_rechenlaufErgebnisse = new List<RechenlaufErgebnis>();
        #endregion Member: Ergebnisse

        /// <summary>
        /// Public field, so callers can set the DBMS directly without going through a property.
        /// </summary>
        public DBMS m_DBMS;

        #region Member: Abflussbaum

        // sind Punktquellen im Rechenstapel vorhanden?
        private bool m_fgRechenstapelMitPunktquellen = false;

        // geht es um einen Abflussbaum, oder geht's um was normales?
        private string m_SzenarioArt;

        // der Durchlaufzähler
        private int m_iDurchlauf;

        private bool m_fgGWTransfer;
        private bool m_fgFrachtBerechnung;

        // der Abflussbaum
        private SortedList<int, AbflussBaum> m_Abflussbaum;

        private List<AbflussBaum> m_AbflussBaumInfos = new List<AbflussBaum>();

        #endregion Member: Abflussbaum

        /// <summary>
        /// Standard IDisposable guard so that disposing twice does nothing.
        /// </summary>
        private bool disposedValue;

        #region Member: Splitfaktoren

        // In dieser Variable wird die Modellvariable für die Klärwerkeinleitungsgebiet-Abflusssplitbetrachtung eingetragen
        private const string m_VarNameSplitFaktor = "RM_FCT_Q_SPLIT";

        /// <summary>
        /// Keyed by catchment id (int), while EinEinzugsgebiete uses long. Ids above int range
        /// cannot be stored here.
        /// </summary>
        private Dictionary<int, SplitFaktorInfo> m_SplitFaktoren = new Dictionary<int, SplitFaktorInfo>();

        #endregion Member: Splitfaktoren

        #region Member: Abflussbaumvariablen

        private List<AbflussbaumVariablenInfo> m_VarAbflussBaumFeld = new List<AbflussbaumVariablenInfo>();

        #endregion Member: Abflussbaumvariablen

        #region Textbulkcopy

        // Textimport beim Bulk-Copy; wird abgeschaltet, wenn der App.config-Eintrag
        // "PostgresBulkCopyBinaryImport" auf "true" steht
        private bool m_TextBulkCopyVerwenden = true;

        #endregion Textbulkcopy

        #region Ergebnisdaten

        // die ErgebnisrechenlaufID (aka id_rechenlauf_ergebnisse)
        private int m_id_rechenlauf_ergebnisse = 1;

        #endregion Ergebnisdaten

        #region Punktquellen

        // die Punktquellen nach Einzugsgebieten sortiert
        private Dictionary<int, List<PunktQuelle>> m_PunktQuellenZuFlaechen = new Dictionary<int, List<PunktQuelle>>();
        private Dictionary<string, double> m_PunktquellenVariablenAggregate = new Dictionary<string, double>();
        /// <summary>
        /// The same layout as m_VariantenWerteZuFlaechen, but per point source.
        /// </summary>
        private Dictionary<int, Dictionary<string, double>> m_PunktquellenVariantenwerte = new Dictionary<int, Dictionary<string, double>>();
        /// <summary>
        /// Maps a variable name to its variant. A later entry for the same name would replace an
        /// earlier one.
        /// </summary>
        private Dictionary<string, Variante> m_VariablenVarianten = new Dictionary<string, Variante>();
        #endregion Punktquellen

        #region Varianten

        /// <summary>
        /// Variant values per area: area id, then variable name, then value.
        /// </summary>
        private Dictionary<int, Dictionary<string, double>> m_VariantenWerteZuFlaechen = new Dictionary<int, Dictionary<string, double>>();
        #endregion Varianten

        #region GWTransmission

        /// <summary>
        /// The groundwater transfer uses these sets to look up variables and catchments without
        /// duplicates. The values themselves are kept in list order.
        /// </summary>
        private HashSet<string> m_GWTrans_VarMap = new HashSet<string>();
        private HashSet<int> m_GWTrans_EzgMap = new HashSet<int>();
        private List<ErgebnisDatum> m_GWTrans_Werte = new List<ErgebnisDatum>();

        #endregion GWTransmission

        #region Oberlieger

        /// <summary>
        /// Keyed by the downstream area id. Each entry lists the upstream areas that drain into it.
        /// </summary>
        private Dictionary<int, List<OberliegerInfo>> m_OberliegerZuUnterliegern = new Dictionary<int, List<OberliegerInfo>>();

        #endregion

        #region FrachtBerechnung

        #region Member: Variablen für Frachtausgabe

        private HashSet<string> m_VariablenFuerFrachtBerechnung = new HashSet<string>();

        /// <summary>
        /// Holds the load values by variable name. The names to compute are those in
        /// m_VariablenFuerFrachtBerechnung.
        /// </summary>
        private Dictionary<string, double> m_FrachtBerechnungsWerte = new Dictionary<string, double>();

        #endregion Member: Variablen für Frachtausgabe

        #endregion FrachtBerechnung

        /// <summary>
        /// Konstruktor Rechenkern
        /// ist gar nicht viel drin, im Konstruktor...
        /// </summary>
        public Rechenkern()
        {
            // Reads the log4net setup from the config file of the calling assembly, not this one.
            // So logging follows the host program's config, and a different caller changes which
            // settings apply.
            log4net.Config.XmlConfigurator.Configure(new System.IO.FileInfo(System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetCallingAssembly().Location).FilePath));

            // Abgekupfert aus m_logger.Info, da diese Methode (IsInfoEnabled) sehr oft aufgerufen wird, zum Beispiel in "Rechne"
            m_logInfoEnabled = m_logger.IsInfoEnabled;
            // The IsXxxEnabled flags are read once, here. A log level changed after construction
            // is not seen by the hot paths that test these fields.
            m_logDebugEnabled = m_logger.IsDebugEnabled;
            m_logErrorEnabled = m_logger.IsErrorEnabled;
            m_logWarnEnabled = m_logger.IsWarnEnabled;

            // Logging is guarded by the cached flag so the message is not built when debug logging
            // is off.
            if (m_logDebugEnabled) m_logger.Debug("Starte Rechenkern");

            // PostgreSQL MySQL
            EinDBProvider = "";
            EinSQLVerbindungsString = "";
            EinRechenstapel = "";
            EinSzenarioName = "";
            // Input collections start empty, not null, so callers can add to them directly. An
            // empty EinStoffFilter means every substance is counted.
            EinBerechnungsjahre = new List<int>();
            EinEinzugsgebiete = new List<long>();
            EinStoffFilter = new HashSet<string>();
            EinBilanzzeitraeume = new List<string>();

            // A new instance starts as "ok". Only later steps change it, through the private
            // setter.
            AusStatus = "ok";

            // PI is defined once per instance and is seen by every formula this parser evaluates.
            // A variable of that name would clash with it.
            m_Parser.DefineVar("PI", new ParserVariable(Math.PI));

            // Both factories are set not to show error messages themselves. Failures are expected
            // to be counted and reported through the kernel's own status, warnings and errors.
            m_DB.FehlerMeldungAusgeben = false;
            m_DBPara.FehlerMeldungAusgeben = false;

            // ausführliches Protokoll, kostet Zeit und Speicher
            EinProtokollAusfuehrlich = true;

            bool temp;
            if (bool.TryParse(Erweiterungen.LiesAppConfigEintrag("PostgresBulkCopyBinaryImport", typeof(Rechenkern))
                 , out temp))
            {
                // The flag is inverted: "PostgresBulkCopyBinaryImport" = true turns the text
                // import off. A missing or unparsable entry leaves the default, text import.
                m_TextBulkCopyVerwenden = !temp;
            }

        }
    }
}
