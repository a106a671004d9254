/*
 * Lets a client list themes and read, validate, update, create and delete attribute records
 * together with their graphics. Theme, table and field metadata, and the connection data for the
 * attribute (Sachinfo) and graphic databases, come from the UDV and Parameter mdb files; each of
 * the two database connections opens a transaction right after connecting. Public methods lazily
 * run InitUdv and then InitWebThema or InitWebUnterthema, cache the results in m_ fields, and then
 * work on the attribute database, a local db3 database and SDF files via FDO. Unless
 * TransaktionFestschreiben ran, Dispose of an initialized theme rolls back the transactions and
 * deletes the SDF features recorded in m_FdoENumZurücksetzenSet.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using SYVELIO;
using SYVELIO.FdoDienste;
using NetTopologySuite.Geometries;
using IGeometry = NetTopologySuite.Geometries.Geometry;
using IGeometryFactory = NetTopologySuite.Geometries.GeometryFactory;
using IMultiPolygon = NetTopologySuite.Geometries.MultiPolygon;
using IPolygon = NetTopologySuite.Geometries.Polygon;
using NetTopologySuite;
using NetTopologySuite.IO;
using OSGeo.FDO.Commands.Feature;
using StringVerschluesselung;
using FgfGeometryFactory = OSGeo.FDO.Geometry.FgfGeometryFactory;

namespace syvaVio
{
    /// <summary>
    /// One instance caches a single theme or sub-theme. Once the init flags are set, later calls
    /// with another theme name keep using the first theme's metadata and connections. Disposal
    /// decides whether the open transactions are kept or rolled back, so the lifetime of an
    /// instance is one unit of work.
    /// </summary>
    public class WebUDV : IDisposable
    {
        // UDVWebThema
        [Serializable]
        public class ThemenInfo
        {
            /// <summary>
            /// Set only by ThemenAusgeben; ThemenInfoErmitteln leaves it null.
            /// </summary>
            public string ThemenName;
            public string Kategorie;
            /// <summary>
            /// Id of the row in T_Sachdaten_Tabellen. InitWebThema passes it to
            /// TabellenInfoErmitteln and FeldInfoAusgeben to load the table and field metadata.
            /// </summary>
            public string UdvTabId;
            /// <summary>
            /// Extra filter that DatenAusgeben wraps around the table SQL. An empty string means no
            /// filter; values are trimmed, so NULL in the mdb also yields an empty string.
            /// </summary>
            public string UDV_Tabelle_WHERE_Klausel;
            public string UDV_Tabelle_ORDERBY_Klausel;
            public string Datenquelle;
            /// <summary>
            /// Holds the table's DALSAREX_FeatureClass. GeometrienAusgeben prefixes it with
            /// "CyraRia:" to name the FDO feature class it queries.
            /// </summary>
            public string Geometrie;
            public bool Bearbeitung_Grafik;
            public bool Bearbeitung_Sachdaten;
            /// <summary>
            /// Layer name for new graphics in GrafikNeu, passed to the CyraRia writers. Symbol
            /// tables get "_SYMBOL" appended for the SDF feature's Thema.
            /// </summary>
            public string Grafik_Layer;
            /// <summary>
            /// Block name for point symbols in GrafikNeu. When it is empty, the fixed name
            /// WebUDV_Dummy is passed instead.
            /// </summary>
            public string Grafik_Block;
            public string AKS_Sicht;
        }

        // Metadaten zu einem Unterthema
        [Serializable]
        public class UnterthemenInfo
        {
            public string ThemenName;
            public string ThemenNameMaster;
            /// <summary>
            /// Id of the master table, read from T_Sachdaten_Tabellen.MutterId of the sub-theme's
            /// table. InitWebUnterthema loads it into m_Unterthema.MasterTabInfo.
            /// </summary>
            public string UdvTabId_Master;
            public string UdvTabId;
            public string Datenquelle;
            public string AKS_Sicht;
        }

        // Metadaten zu einer Tabelle
        [Serializable]
        public class TabellenInfo
        {
            /// <summary>
            /// Besides being the metadata key, Id is also the table name in the db3 database.
            /// cvUdvDb3Insert and cvUdvDb3Loeschen write to [Id], and element rows store it as
            /// TabId.
            /// </summary>
            public string Id;
            public string Titel;
            public string Bezeichner;
            public string Datenquelle;
            public string Tabelle;
            /// <summary>
            /// Base SELECT of the table. It may contain ^MutterIdKlausel, which sub-theme code
            /// replaces with SQL_MutterIdKlausel and other callers remove. It may also contain
            /// ^MutterId for the master key.
            /// </summary>
            public string SQL;
            /// <summary>
            /// One or more queries separated by '#'. DatensatzNeuErstellen runs each one and copies
            /// the first row's columns into the new record as start values.
            /// </summary>
            public string SQL_Neu;
            /// <summary>
            /// Clause that replaces ^MutterIdKlausel in sub-theme mode. It can use ^MutterId, which
            /// is then replaced by the quoted master key.
            /// </summary>
            public string SQL_MutterIdKlausel;
            public string BezeichnerFeld;
            public string BezeichnerLangFeld;
            public string BezeichnerPfadFeld;
            /// <summary>
            /// Column that identifies a record. UPDATE, DELETE and the re-read after each write all
            /// filter on it with the row's SchlüsselWert.
            /// </summary>
            public string SchlüsselFeld;
            public string DeskriptorFeld;
            public string DeskriptorName;
            /// <summary>
            /// Column of a child table that holds the master key. DatensatzNeuErstellen overwrites
            /// it with m_Unterthema.MasterSchlüsselWertAktuell.
            /// </summary>
            public string MutterIdFeld;
            public string DALSAREX_SDFName;
            public string DALSAREX_FeatureClass;
            /// <summary>
            /// Column holding the graphic element number. TabZeileLesen copies its value into
            /// ENumWert, which links a record to its SDF feature.
            /// </summary>
            public string DALSAREX_ENumFeld;
            /// <summary>
            /// Coordinate columns of Symbol tables. When both have values, points are built
            /// directly from the row instead of being read from the SDF.
            /// </summary>
            public string DALSAREX_RechtswertFeld;
            public string DALSAREX_HochwertFeld;
            public string DALSAREX_TooltipFeld;
            public string DALSAREX_LayernameFeld;
            public bool DokuAnhaengen;

            /// <summary>
            /// Fields in the order returned by FeldInfoAusgeben (group, index, alias).
            /// TabZeileLesen iterates this list, so every field listed here must exist as a column
            /// in the query result.
            /// </summary>
            public List<FeldInfo> FeldInfoListe = new List<FeldInfo>();
            /// <summary>
            /// Lookup by FeldName, filled from FeldInfoListe after loading. If a FeldName appears
            /// twice, the last entry wins.
            /// </summary>
            public Dictionary<string, FeldInfo> FeldInfoMap = new Dictionary<string, FeldInfo>();
        }

        [Serializable]
        public class FeldInfo
        {
            public string FeldName;
            /// <summary>
            /// Type name compared as a literal string. "Double", "Decimal", "DateTime", "Boolean",
            /// "Int16", "Int32" and "Int64" get special handling; any other value is handled as
            /// text.
            /// </summary>
            public string FeldTyp;
            public string FeldAlias;
            /// <summary>
            /// Alias from T_Sachdaten_Felder, while FeldAlias is the web alias from
            /// T_WebUDV_Felder; both fall back to FeldName when empty. FeldAlias_Ori also names the
            /// column in the db3 tables and appears in validation messages.
            /// </summary>
            public string FeldAlias_Ori;
            public string FeldGruppe;
            public int FeldGruppenIndex;
            public string FeldBeschreibung;
            public string Steuerelement;
            public string Format;
            public bool fixiert;
            /// <summary>
            /// editierbar and sichtbar default to true and stay true when the mdb value is NULL.
            /// </summary>
            public bool editierbar = true;
            public bool sichtbar = true;
            /// <summary>
            /// Query containing the placeholder ^W. DatensatzPrüfen replaces ^W with the escaped
            /// input and accepts the value only if the query returns at least one row.
            /// </summary>
            public string Valid_SQL;
            public string Valid_Meldung;
            public bool NichtLeer;

            /// <summary>
            /// Choice values for the client. They are filled from Auswahl_SQL, existing column
            /// values, Referenz_SQL or the Boolean list, and a later source replaces an earlier
            /// one.
            /// </summary>
            public List<string> AuswahlListe = new List<string>();
            /// <summary>
            /// Maps a display value to its stored key. OraWertFormatieren uses it forward when
            /// writing; TabZeileLesen uses it backward when reading.
            /// </summary>
            public Dictionary<string, string> ReferenzWertMap = new Dictionary<string, string>();
        }

        [Serializable]
        public class TabSpaltenInfo
        {
            public string FeldName;
            /// <summary>
            /// Value in display form: decimal dot, date cut to 10 characters, Boolean as
            /// "Ja"/"Nein", and reference keys shown as their display value.
            /// </summary>
            public string Wert;
        }

        [Serializable]
        public class TabZeilenInfo
        {
            public string BezeichnerName;
            public string BezeichnerWert;
            public string BezeichnerLangWert;
            /// <summary>
            /// Taken from BezeichnerPfadFeld when that column has a value. Otherwise it is built as
            /// "[Bezeichner: BezeichnerWert]", with the master part prepended in sub-theme mode.
            /// </summary>
            public string BezeichnerPfadWert;
            public string SchlüsselWert;
            public string DeskriptorWert;
            /// <summary>
            /// Element number as text; empty when the record has no graphic. By default
            /// DatenAusgeben drops such rows.
            /// </summary>
            public string ENumWert;
            public string RechtsWert;
            public string HochWert;
            public string LayerSollWert;
            public string WebUDV_Titel;
            public string WebUDV_Untertitel;
            public string WebUDV_Kurzinfo;

            public List<TabSpaltenInfo> TabSpaltenListe = new List<TabSpaltenInfo>();
        }

        [Serializable]
        public class DatenInfo
        {
            public TabellenInfo TabInfo;
            /// <summary>
            /// Holds only the visible fields, while each row in DatenTabelle still carries the
            /// values of every field in FeldInfoListe.
            /// </summary>
            public List<FeldInfo> FeldMetadatenListe = new List<FeldInfo>();
            public List<TabZeilenInfo> DatenTabelle = new List<TabZeilenInfo>();
        }

        /// <summary>
        /// Set once InitUdv has opened both mdb files and read the customer code; later calls then
        /// return at once.
        /// </summary>
        private bool m_fgIstInit;

        /// <summary>
        /// Assembly path whose configuration file holds the encrypted mdb password.
        /// </summary>
        private string m_ProgPfad;
        private string m_JetProvider;
        /// <summary>
        /// Customer code from T_AllgemeinePara. GrafikNeu strips "&lt;code&gt;_" from the SDF name
        /// to get the Sparte used with T_DALSAREX_Gruppierung.
        /// </summary>
        private string m_KundenKennung;

        //UDV.mdb
        private bool m_fgTranskationFestgeschrieben;
        /// <summary>
        /// Connection to the UDV mdb. Its Reader holds the result of the last SQLAbfrage and is
        /// shared by all metadata queries of this class.
        /// </summary>
        private DB m_DbUdvPara;
        private string m_UdvMdbPfad;
        /// <summary>
        /// Local db3 database. It is opened lazily with FailIfMissing on first use, and the write
        /// paths then keep it in a transaction.
        /// </summary>
        private DBSQLite m_DbUdvSQLite = new DBSQLite();
        private string m_DbUdvDb3Pfad;

        // Parameter.mdb
        private DB m_DbParameter;
        private string m_ParameterMdbPfad;

        // SQlite-Datenbanken für SDF
        private string m_SDFOrdner;

        // Oracle-Sachinfo
        private bool m_fgOraSachinfoVerbunden;
        /// <summary>
        /// Double quote placed around identifiers in generated attribute statements.
        /// </summary>
        private string m_DbTrenner = "\"";
        /// <summary>
        /// Table of the current theme, or the child table in sub-theme mode. TabellenInfoErmitteln
        /// replaces the whole object.
        /// </summary>
        private TabellenInfo m_TabellenInfo = new TabellenInfo();
        /// <summary>
        /// Attribute database connection. When OraSachinfoVerbinden connects, it replaces this
        /// instance with a new one.
        /// </summary>
        private DBFactory m_DbOraSachinfo = new DBFactory();
        /// <summary>
        /// Login name of the attribute connection. OraGrafikVerbinden compares it with its own
        /// login to decide whether grants are needed.
        /// </summary>
        private string m_OraSachinfoSchema = "";

        // Oracle-Grafik
        private bool m_fgOraGrafikVerbunden;
        private DBFactory m_DbOraGrafik = new DBFactory();

        private SYVELIO.FdoDienste.FdoDienste.FdoProvider m_FdoProvider;

        /// <summary>
        /// ENums of SDF features written during this instance, including the "n.k" group copies. On
        /// rollback, TransaktionZurücksetzen deletes exactly these features.
        /// </summary>
        private HashSet<string> m_FdoENumZurücksetzenSet = new HashSet<string>();
        /// <summary>
        /// Physical columns of m_TabellenInfo.Tabelle, keyed by name. Only fields found here go
        /// into UPDATE and INSERT, and their Nullable flag decides which new-record values start as
        /// "0".
        /// </summary>
        private Dictionary<string, DBFeldInfo> m_DbFelderMap = new Dictionary<string, DBFeldInfo>();

        // WebThema
        private bool m_fgThemaInit;
        /// <summary>
        /// Cached theme row. Once it is set, ThemenInfoErmitteln returns without querying again.
        /// </summary>
        private ThemenInfo m_ThemenInfo;

        /// <summary>
        /// State of the sub-theme mode. Its fgThemaInit switches DatenAusgeben,
        /// DatensatzAktualisieren, DatensatzNeuErstellen, DatensatzLoeschen, GrafikNeu and the
        /// label path of TabZeileLesen to master/child behavior.
        /// </summary>
        private class Unterthema
        {
            public bool fgThemaInit;
            public UnterthemenInfo ThemenInfo;
            public TabellenInfo MasterTabInfo = new TabellenInfo();
            /// <summary>
            /// Key of the chosen master row, set by Unterthema_Master_Wählen_Grafik or
            /// Unterthema_Master_Wählen_TabZeile. It replaces ^MutterId and fills MutterIdFeld of
            /// new child rows.
            /// </summary>
            public string MasterSchlüsselWertAktuell;
            public string MasterBezeichnerWertAktuell;
            /// <summary>
            /// WKT of the master feature. In sub-theme mode GrafikNeu uses it instead of the WKT
            /// sent by the client.
            /// </summary>
            public string MasterWKT;
            /// <summary>
            /// Thema of the master feature in the SDF, used as the starting DefaultLayer for
            /// sub-theme graphics.
            /// </summary>
            public string MasterLayer;
        }

        /// <summary>
        /// Created with the object, so fgThemaInit can be tested without a null check.
        /// </summary>
        private Unterthema m_Unterthema = new Unterthema();

        // WWW
        public string AusStatus { get; set; }

        //Umgebungsvariablen
        public class UmgebungInfo
        {
            /// <summary>
            /// AnmeldeName and Anwender fill the ^Anmeldename and ^Anwender placeholders of SQL_Neu
            /// queries through PlatzhalterErsetzen.
            /// </summary>
            public string AnmeldeName;
            public string Anwender;
            public string Datum = DateTime.Now.ToShortDateString();
            /// <summary>
            /// When true, data source lookups use the entry named with the suffix "_SYVELIO" if
            /// T_Daten_Quellen contains one.
            /// </summary>
            public bool fgSYVELIO;
        }

        private UmgebungInfo m_UmgebungInfo;

        /// <summary>
        /// Only stores paths and the environment. No connection is opened until the first public
        /// call triggers InitUdv.
        /// </summary>
        public WebUDV(string UdvMdbPadEin, string ParameterMdbPfadEin, string UdvDb3PfadEin, string SDFOrdnerEin,
            UmgebungInfo UmgebungInfoEin)
        {
            m_UdvMdbPfad = UdvMdbPadEin;
            m_ParameterMdbPfad = ParameterMdbPfadEin;
            m_DbUdvDb3Pfad = UdvDb3PfadEin;
            m_SDFOrdner = SDFOrdnerEin;
            m_UmgebungInfo = UmgebungInfoEin;
        }

        /// <summary>
        /// Rolls back first, because TransaktionZurücksetzen needs the open connections, and only
        /// then disposes them. Exceptions raised while disposing are caught, so Dispose itself does
        /// not throw from that part.
        /// </summary>
        private void Schliessen()
        {
            // Transaktion des Oracle-Providers zurücksetzen lassen
            if (!m_fgTranskationFestgeschrieben)
            {
                TransaktionZurücksetzen();
            }

            try
            {
                // Transaktion des SQLite-Providers zurücksetzen lassen
                if (m_DbUdvSQLite != null)
                {
                    m_DbUdvSQLite.Dispose();
                }

                // Verbindungen zu UDV.mdb, Parameter.mdb und Oracle schließen
                if (m_DbUdvPara != null)
                {
                    m_DbUdvPara.Dispose();
                }
                if (m_DbParameter != null)
                {
                    m_DbParameter.Dispose();
                }
                // Both DBFactory fields are created by their initializers, so they are disposed
                // without a null check.
                m_DbOraSachinfo.Dispose();
                m_DbOraGrafik.Dispose();

                // garbace collection
                GC.Collect();
            }
            catch (Exception)
            {
               
            }
        }

        /// <summary>
        /// SuppressFinalize keeps the finalizer from running the same cleanup a second time.
        /// </summary>
        public void Dispose()
        {
            Schliessen();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs the cleanup, including the rollback, when the object was not disposed explicitly.
        /// </summary>
        ~WebUDV()
        {
            Dispose();
        }

        /***********************************************
        * Init-Funktionen
        ***********************************************/

        // Udv.mdb, Parameter.mdb initialisieren
        private bool InitUdv()
        {
            // Opens both mdb files and reads the customer code. On failure AusStatus explains why
            // and m_fgIstInit stays false, so the next call tries again.
            if (m_fgIstInit)
            {
                return true;
            }

            // Programm ermitteln
            m_ProgPfad = new Uri(Assembly.GetCallingAssembly().GetName().CodeBase).LocalPath;
            // When the calling assembly runs from the ASP.NET shadow-copy folder, the executing
            // assembly's path is used instead. The path later selects the configuration file read
            // by OpenExeConfiguration.
            if (m_ProgPfad.Contains("Temporary ASP.NET Files"))
            {
                m_ProgPfad = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
            }
            
            // Jet-Provider ermitteln
            OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            // UDV.mdb verbinden
            m_DbUdvPara = new DB();
            m_DbUdvPara.FehlerMeldungAusgeben = false;
            // UDV.mdb and Parameter.mdb use the same password setting.
            m_DbUdvPara.VerbindungsString = GibVerbindungsStringParameterMdb(m_ProgPfad, m_UdvMdbPfad);
            if (!m_DbUdvPara.Verbinden(m_DbUdvPara.VerbindungsString))
            {
                AusStatus = string.Format("Verbindung zu: {0} fehlgeschlagen", m_UdvMdbPfad);
                return false;
            }

            // Parameter.mdb verbinden
            m_DbParameter = new DB();
            m_DbParameter.FehlerMeldungAusgeben = false;
            m_DbParameter.VerbindungsString = GibVerbindungsStringParameterMdb(m_ProgPfad, m_ParameterMdbPfad);
            if (!m_DbParameter.Verbinden(m_DbParameter.VerbindungsString))
            {
                AusStatus = string.Format("Verbindung zu: {0} fehlgeschlagen", m_ParameterMdbPfad);
                return false;
            }

            // Kundenkennung aus Parameter.mdb aus T_AllgemeinePara ausgeben
            {
                // The customer code is the single row with Thema '_KUNDE' and ParameterName
                // 'Kennung'.
                string SQL = @"
SELECT 
 ParameterWert
FROM
 T_AllgemeinePara
WHERE
 Thema = '_KUNDE'
 AND ParameterName = 'Kennung'
";
                if (!m_DbParameter.SQLAbfrage(SQL))
                {
                    AusStatus = m_DbParameter.AusStatus;
                    return false;
                }

                // Only the first matching row is used. If no row exists, the initialization fails.
                if (m_DbParameter.Reader.Read())
                {
                     m_KundenKennung = m_DbParameter.Reader[0].ToString();
                    m_DbParameter.Reader.Close();
                }
                else
                {
                    AusStatus = "Kundenkürzel nicht in Parameter.mdb gefunden!";
                    return false;
                }
            }

            m_fgIstInit = true;
            return true;
        }

        // Web-Thema initialisieren
        private bool InitWebThema(string ThemaEin)
        {
            // The order of the steps matters. The table metadata supplies Datenquelle and the SDF
            // name for the two connections, and FeldInfoAusgeben needs the attribute connection
            // because the Auswahl and Referenz queries run there. m_fgThemaInit is set only when
            // every step succeeds.
            if (m_fgThemaInit)
            {
                return true;
            }

            // Udv.mdb, Parameter.mdb initialisieren
            if (!InitUdv())
            {
                return false;
            }

            // ThemenInfo ermitteln
            if (!ThemenInfoErmitteln(ThemaEin))
            {
                return false;
            }

            if (!TabellenInfoErmitteln(m_ThemenInfo.UdvTabId, out m_TabellenInfo))
            {
                return false;
            }

            // Oracle-Sachinfo verbinden
            if (!OraSachinfoVerbinden(m_TabellenInfo.Datenquelle))
            {
                AusStatus = string.Format("kann Datenquelle: {0} nicht verbinden", m_TabellenInfo.Datenquelle);
                return false;
            }

            // Oracle-Grafik verbinden
            string GrafikSchemaDatenQuelle = m_TabellenInfo.DALSAREX_SDFName + ".NET";
            // One SDF name is mapped to a different data source name. GrafikNeu and GrafikLoeschen
            // apply similar mappings before building CyraRia.
            if (GrafikSchemaDatenQuelle == "LORBEVEL_LWL_MASTERPLAN.NET")
            {
                GrafikSchemaDatenQuelle = "LORBEVEL_LWLMP_PLANUNG.NET";
            }

            if (!OraGrafikVerbinden(GrafikSchemaDatenQuelle))
            {
                AusStatus = string.Format("kann Datenquelle: {0} nicht verbinden", m_TabellenInfo.Datenquelle);
                return false;
            }

            // Info über die Felder der Tabelle
            if (!FeldInfoAusgeben(m_ThemenInfo.UdvTabId, out m_TabellenInfo.FeldInfoListe))
            {
                return false;
            }

            // Builds the lookup over the freshly loaded FeldInfoListe. TabellenInfoErmitteln
            // replaced m_TabellenInfo just before, so the map starts empty.
            foreach (FeldInfo feldInfo in m_TabellenInfo.FeldInfoListe)
            {
                m_TabellenInfo.FeldInfoMap[feldInfo.FeldName] = feldInfo;
            }

            // Oracle-Tabellenmetadaten ausgeben
            List<DBFeldInfo> DbFelderListe = m_DbOraSachinfo.Felder(m_TabellenInfo.Tabelle);
            foreach (DBFeldInfo feldInfo in DbFelderListe)
            {
                m_DbFelderMap[feldInfo.Name] = feldInfo;
            }

            m_fgThemaInit = true;
            return true;
        }

        /// <summary>
        /// Reads the app setting PasswortParameterMdb from the configuration of progPfad and
        /// decrypts it with TripleDes.Decrypt. It then builds an OLE DB connection string from the
        /// provider, mdbPfad as Data Source, and the password.
        /// </summary>
        private string GibVerbindungsStringParameterMdb(string progPfad, string mdbPfad)
        {
            string passwort = TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(progPfad).AppSettings.Settings["PasswortParameterMdb"].Value);
            string jetOleDbProvider;
            OleDbDienste.GibJetOleDbProvider(out jetOleDbProvider);

            string verbindungsString = string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}",
                jetOleDbProvider, mdbPfad, passwort);
            return verbindungsString;
        }

        /// <summary>
        /// Looks up the provider, connection-string template and credentials for the data source in
        /// UDV.mdb, fills the placeholders, connects and begins a transaction. It then runs the
        /// optional SQLNachVerbindung statements inside that transaction. Once connected it returns
        /// true at once, so the first data source of an instance is kept.
        /// </summary>
        private bool OraSachinfoVerbinden(string DatenQuellenNameEin)
        {
            string SQL;
            // With fgSYVELIO set, an entry named DatenQuellenNameEin + "_SYVELIO" takes precedence
            // when it exists. This lookup runs on every call, before the connected check.
            if (m_UmgebungInfo.fgSYVELIO)
            {
                SQL = string.Format("SELECT 1 FROM T_Daten_Quellen WHERE Name = '{0}'", DatenQuellenNameEin + "_SYVELIO");

                if (m_DbUdvPara.SQLAbfrage(SQL))
                {
                    if (m_DbUdvPara.Reader.HasRows)
                    {
                        DatenQuellenNameEin += "_SYVELIO";
                    }
                }

                m_DbUdvPara.Reader.Close();
            }

            if (m_fgOraSachinfoVerbunden)
            {
                return true;
            }

            string Provider = "";
            string VerbindungsString = "";
            string DBMS = "";
            string DatenQuelle = "";
            string Anmeldename = "";
            string Kennwort = "";
            string SQLNachVerbindung = "";

            // Joins T_Daten_Quellen to T_Daten_Provider on the provider name to get template and
            // credentials in one row.
            SQL = string.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", DatenQuellenNameEin);

            if (!m_DbUdvPara.SQLAbfrage(SQL))
            {
                return false;
            }

            using (OleDbDataReader Reader = m_DbUdvPara.Reader)
            {
                if (Reader.Read())
                {
                    Provider = Reader["Provider"].ToString();
                    VerbindungsString = Reader["VerbindungsString"].ToString();
                    DBMS = Reader["DBMS"].ToString();
                    DatenQuelle = Reader["DatenQuelle"].ToString();
                    Anmeldename = Reader["Anmeldename"].ToString();
                    Kennwort = Reader["Kennwort"].ToString();
                    SQLNachVerbindung = Reader["SQLNachVerbindung"].ToString();

                    // JetProvider
                    if (Regex.IsMatch(Provider, "^System\\.Data\\.OleDb", RegexOptions.IgnoreCase))
                    {
                        // ^JetProvider is replaced only for providers whose name starts with
                        // System.Data.OleDb, using the provider found in InitUdv.
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", m_JetProvider);
                    }
                }
            }

            // An empty password is replaced by a fixed default before the substitution below.
            if (Kennwort == "")
            {
                Kennwort = "Admin";
            }

            // Placeholders are filled one after another. For example, "User
            // Id=^Anmeldename;Password=^Kennwort" with login U becomes "User
            // Id=U;Password=<password>".
            VerbindungsString = VerbindungsString.Replace("^Datenquelle", DatenQuelle);
            VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
            VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

            // A fresh DBFactory replaces the one created by the field initializer.
            m_DbOraSachinfo = new DBFactory();
            m_DbOraSachinfo.FehlerMeldungAusgeben = false;
            if (!m_DbOraSachinfo.Verbinden(Provider, VerbindungsString))
            {
                return false;
            }

            m_fgOraSachinfoVerbunden = true;
            // Stored for OraGrafikVerbinden, which compares it with its own login.
            m_OraSachinfoSchema = Anmeldename;

            // Transaktion starten
            m_DbOraSachinfo.TransaktionBeginnen();

            // wenn vorhanden: SQL-Statement nach Verbindungsaufbau ausführen
            if (!string.IsNullOrEmpty(SQLNachVerbindung.Trim()))
            {
                // Splits on lines that contain only '#' and whitespace. For example,
                // "stmtA\n#\nstmtB" yields "stmtA\n" and "\nstmtB", each run as its own action; a
                // failing statement makes the method return false.
                string[] SQLListe = Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline);

                foreach (string SQL1 in SQLListe)
                {
                    if (!m_DbOraSachinfo.SQLAktion(SQL1))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Performs the same lookup and placeholder filling as OraSachinfoVerbinden, but for the
        /// graphic database. Afterwards it may grant the attribute schema write rights on the
        /// graphic tables.
        /// </summary>
        private bool OraGrafikVerbinden(string DatenQuellenNameEin)
        {
            string SQL;
            if (m_UmgebungInfo.fgSYVELIO)
            {
                SQL = string.Format("SELECT 1 FROM T_Daten_Quellen WHERE Name = '{0}'", DatenQuellenNameEin + "_SYVELIO");

                if (m_DbUdvPara.SQLAbfrage(SQL))
                {
                    if (m_DbUdvPara.Reader.HasRows)
                    {
                        DatenQuellenNameEin += "_SYVELIO";
                    }
                }

                m_DbUdvPara.Reader.Close();
            }

            // As with the attribute connection, only the first graphic data source of an instance
            // is connected.
            if (m_fgOraGrafikVerbunden)
            {
                return true;
            }

            string Provider = "";
            string VerbindungsString = "";
            string DBMS = "";
            string DatenQuelle = "";
            string Anmeldename = "";
            string Kennwort = "";
            string SQLNachVerbindung = "";

            SQL = string.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", DatenQuellenNameEin);

            if (!m_DbUdvPara.SQLAbfrage(SQL))
            {
                return false;
            }

            using (OleDbDataReader Reader = m_DbUdvPara.Reader)
            {
                if (Reader.Read())
                {
                    Provider = Reader["Provider"].ToString();
                    VerbindungsString = Reader["VerbindungsString"].ToString();
                    DBMS = Reader["DBMS"].ToString();
                    DatenQuelle = Reader["DatenQuelle"].ToString();
                    Anmeldename = Reader["Anmeldename"].ToString();
                    Kennwort = Reader["Kennwort"].ToString();
                    SQLNachVerbindung = Reader["SQLNachVerbindung"].ToString();

                    // JetProvider
                    if (Regex.IsMatch(Provider, "^System\\.Data\\.OleDb", RegexOptions.IgnoreCase))
                    {
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", m_JetProvider);
                    }
                }
            }

            if (Kennwort == "")
            {
                Kennwort = "Admin";
            }

            VerbindungsString = VerbindungsString.Replace("^Datenquelle", DatenQuelle);
            VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
            VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

            m_DbOraGrafik = new DBFactory();
            m_DbOraGrafik.FehlerMeldungAusgeben = false;
            if (!m_DbOraGrafik.Verbinden(Provider, VerbindungsString))
            {
                return false;
            }

            // Transaktion starten
            m_DbOraGrafik.TransaktionBeginnen();

            m_fgOraGrafikVerbunden = true;

            // offenbar nötig: Transaktionssicherheit bei der Sachinfo setzt sich aus Tabellen unterschiedlicher Schema zusammen
            if (!Regex.IsMatch(m_OraSachinfoSchema, Anmeldename, RegexOptions.IgnoreCase))
            {
                // Runs only when the attribute login does not match the graphic login.
                // Regex.IsMatch uses the graphic login as a case-insensitive pattern, so attribute
                // login "ABC_X" and graphic login "abc" count as matching and the grants are
                // skipped. Otherwise the graphic connection grants insert, delete and update on
                // these ten tables to the attribute schema, which lets statements sent through the
                // attribute connection write them.
                string[] TabellenListe = { "T_Elemente", "T_Deskriptor", "T_FY_Pkte", "T_Layer", "T_Master",
                    "T_MY_Umringe", "T_MY_PKTE", "T_POLY_PKT", "T_RELATION", "T_SACHSATZ"
                };

                foreach (string Tabelle in TabellenListe)
                {
                    SQL = string.Format("grant insert, delete, update on {0} to {1}", Tabelle, m_OraSachinfoSchema);
                    if (!m_DbOraGrafik.SQLAktion(SQL))
                    {
                        AusStatus = m_DbOraGrafik.AusStatus;
                        return false;
                    }
                }
            }

            return true;
        }

        // ThemenInfo ermitteln
        private bool ThemenInfoErmitteln(string ThemaEin)
        {
            // Caches the theme row in m_ThemenInfo. The theme name is escaped with
            // SqlWertMaskieren before it goes into the literal.
            if (m_ThemenInfo != null)
            {
                return true;
            }

            // Udv.mdb, Parameter.mdb initialisieren
            if (!InitUdv())
            {
                return false;
            }

            // The LEFT JOIN keeps the theme even without a matching table row; the table columns
            // then read as empty strings.
            string SQL = string.Format(@"
SELECT 
 ot.[Name],
 
 ot.[UDV_Tabelle],
 ot.[UDV_Tabelle_WHERE_Klausel],
 ot.[UDV_Tabelle_ORDERBY_Klausel],

 st.Titel,
 st.[Datenquelle],
 st.[DALSAREX_FeatureClass],
 st.[DALSAREX_SDFName],

 ot.[Bearbeitung_Grafik],
 ot.[Bearbeitung_Sachdaten],
 
 ot.Grafik_Layer,
 ot.Grafik_Block,
 ot.AKS_Sicht,
 ot.[Bemerkungen]
 
FROM
 [T_WebUDV_Themen] ot
  LEFT JOIN T_Sachdaten_Tabellen st
   ON st.Id=ot.UDV_Tabelle
  
WHERE
 ot.Name = '{0}'

        ", SqlWertMaskieren(ThemaEin));

            if (!m_DbUdvPara.SQLAbfrage(SQL))
            {
                AusStatus = m_DbUdvPara.AusStatus;
                return false;
            }

            var DbReader = m_DbUdvPara.Reader;
            if (DbReader.Read())
            {
                m_ThemenInfo = new ThemenInfo();
                m_ThemenInfo.UdvTabId = DbReader["UDV_Tabelle"].ToString().Trim();
                m_ThemenInfo.UDV_Tabelle_WHERE_Klausel = DbReader["UDV_Tabelle_WHERE_Klausel"].ToString().Trim();
                m_ThemenInfo.UDV_Tabelle_ORDERBY_Klausel = DbReader["UDV_Tabelle_ORDERBY_Klausel"].ToString().Trim();
                m_ThemenInfo.Bearbeitung_Grafik = Convert.ToBoolean(DbReader["Bearbeitung_Grafik"]);
                m_ThemenInfo.Bearbeitung_Sachdaten = Convert.ToBoolean(DbReader["Bearbeitung_Sachdaten"]);
                m_ThemenInfo.Grafik_Layer = DbReader["Grafik_Layer"].ToString().Trim();
                m_ThemenInfo.Grafik_Block = DbReader["Grafik_Block"].ToString().Trim();
                m_ThemenInfo.AKS_Sicht = DbReader["AKS_Sicht"].ToString().Trim();
                // Geometrie takes the feature class from the joined table row.
                m_ThemenInfo.Geometrie= DbReader["DALSAREX_FeatureClass"].ToString().Trim();

                DbReader.Close();
            }

            return true;
        }

        /// <summary>
        /// Always hands out a new TabellenInfo, even on failure. Callers that pass m_TabellenInfo
        /// or MasterTabInfo as the out argument therefore replace the object and its field lists,
        /// which they rebuild afterwards. An unknown Id returns false with a message in AusStatus.
        /// </summary>
        private bool TabellenInfoErmitteln(string UdvTabIdEin,
            out TabellenInfo TabellenInfoAus)
        {
            TabellenInfoAus = new TabellenInfo();

            // Udv.mdb, Parameter.mdb initialisieren
            if (!InitUdv())
            {
                return false;
            }

            string SQL = string.Format(@"
        SELECT
         Id,
         Titel,
         Bezeichner,
         Datenquelle,
         Tabelle,
         [SQL],
         [SQL_Neu],

         SQL_MutterIdKlausel,
         
         BezeichnerFeld,
         BezeichnerLangFeld,
         BezeichnerPfadFeld,
         SchlüsselFeld,
         DeskriptorName,
         DeskriptorFeld,
         MutterIdFeld,
         DALSAREX_SDFName,
         DALSAREX_FeatureClass,
         DALSAREX_ENumFeld,
         DALSAREX_RechtswertFeld,
         DALSAREX_HochwertFeld,
         DALSAREX_TooltipFeld,
         DALSAREX_LayernameFeld,
         DokuAnhaengen

        FROM 
          T_Sachdaten_Tabellen
  
        WHERE
          Id = '{0}'

        ", UdvTabIdEin);

            if (!m_DbUdvPara.SQLAbfrage(SQL))
            {
                AusStatus = m_DbUdvPara.AusStatus;
                return false;
            }

            var DbReader = m_DbUdvPara.Reader;
            if (DbReader.Read())
            {
                TabellenInfo TabInfo = new TabellenInfo();
                TabInfo.Id = DbReader["Id"].ToString().Trim();
                TabInfo.Titel = DbReader["Titel"].ToString().Trim();
                TabInfo.Bezeichner = DbReader["Bezeichner"].ToString().Trim();
                TabInfo.Datenquelle = DbReader["Datenquelle"].ToString().Trim();
                TabInfo.Tabelle = DbReader["Tabelle"].ToString().Trim();
                TabInfo.SQL = DbReader["SQL"].ToString().Trim();
                TabInfo.SQL_Neu = DbReader["SQL_Neu"].ToString().Trim();

                TabInfo.SQL_MutterIdKlausel = DbReader["SQL_MutterIdKlausel"].ToString().Trim();

                TabInfo.BezeichnerFeld = DbReader["BezeichnerFeld"].ToString().Trim();
                TabInfo.BezeichnerLangFeld = DbReader["BezeichnerLangFeld"].ToString().Trim();
                TabInfo.BezeichnerPfadFeld = DbReader["BezeichnerPfadFeld"].ToString().Trim();
                TabInfo.SchlüsselFeld = DbReader["SchlüsselFeld"].ToString().Trim();
                TabInfo.DeskriptorFeld = DbReader["DeskriptorFeld"].ToString().Trim();
                TabInfo.DeskriptorName = DbReader["DeskriptorName"].ToString().Trim();
                TabInfo.MutterIdFeld = DbReader["MutterIdFeld"].ToString().Trim();
                TabInfo.DALSAREX_SDFName = DbReader["DALSAREX_SDFName"].ToString().Trim();
                TabInfo.DALSAREX_FeatureClass =  DbReader["DALSAREX_FeatureClass"].ToString().Trim();
                TabInfo.DALSAREX_ENumFeld = DbReader["DALSAREX_ENumFeld"].ToString().Trim();
                TabInfo.DALSAREX_TooltipFeld = DbReader["DALSAREX_TooltipFeld"].ToString().Trim();
                TabInfo.DALSAREX_RechtswertFeld = DbReader["DALSAREX_RechtswertFeld"].ToString().Trim();
                TabInfo.DALSAREX_HochwertFeld = DbReader["DALSAREX_HochwertFeld"].ToString().Trim();
                TabInfo.DALSAREX_LayernameFeld = DbReader["DALSAREX_LayernameFeld"].ToString().Trim();

                // A NULL DokuAnhaengen leaves the flag false. The other columns turn NULL into ""
                // through ToString.
                if (DbReader["DokuAnhaengen"] != System.DBNull.Value)
                {
                    TabInfo.DokuAnhaengen = Convert.ToBoolean(DbReader["DokuAnhaengen"]);
                }

                TabellenInfoAus = TabInfo;

                DbReader.Close();
            }
            else
            {
                AusStatus = string.Format("Tabelle: {0} nicht in UDV definiert", UdvTabIdEin);
                return false;
            }

            return true;
        }

        // FeldInfo ausgeben
        private bool FeldInfoAusgeben(string UdvTabIdEin, out List<FeldInfo> FeldInfoListeAus)
        {
            // Loads the fields that exist in both T_Sachdaten_Felder and T_WebUDV_Felder (inner
            // join), sorted by web group, index and alias. Each field's choice list is built while
            // the mdb reader is still open, which works because those queries run on the attribute
            // connection. Any failing choice query aborts the whole load.
            FeldInfoListeAus = new List<FeldInfo>();

            // Udv.mdb, Parameter.mdb initialisieren
            if (!InitUdv())
            {
                return false;
            }

            TabellenInfo TabInfo = null;
            // Re-reads the table row to get the table SQL used for the existing-value lists.
            if (!TabellenInfoErmitteln(UdvTabIdEin, out TabInfo))
            {
                return false;
            }

            string SQL = string.Format(@"
SELECT 
 sf.[FeldName],
 sf.FeldAlias as FeldAlias_Ori,
 
 sf.FeldTyp,
 
 wf.FeldGruppe_neu as Feldgruppe,
 wf.FeldIndex_neu as FeldIndex,
 wf.FeldAlias_neu as FeldAlias,
 sf.feldbeschreibung,
 wf.editierbar_neu as editierbar,
 wf.sichtbar_neu as sichtbar,

 sf.Steuerelement,
 sf.Format,
 sf.fixiert,
 
 sf.Auswahl_SQL,
 sf.Referenz_SQL,
 sf.Valid_SQL,
 sf.Valid_Meldung,
 sf.NichtLeer

FROM 
 T_Sachdaten_Felder sf
  INNER JOIN T_WebUDV_Felder wf
   ON sf.TabellenId = wf.TabellenId
    AND wf.FeldName = sf.FeldName
 
WHERE
 sf.TabellenId = '{0}'

 
ORDER BY
 wf.FeldGruppe_neu,
 wf.FeldIndex_neu,
 wf.FeldAlias_neu

", UdvTabIdEin);

            if (!m_DbUdvPara.SQLAbfrage(SQL))
            {
                AusStatus = m_DbUdvPara.AusStatus;
                return false;
            }

            var DbReader = m_DbUdvPara.Reader;
            while (DbReader.Read())
            {
                FeldInfo feldInfo = new FeldInfo();

                feldInfo.FeldName = DbReader["Feldname"].ToString().Trim();
                feldInfo.FeldTyp = DbReader["FeldTyp"].ToString().Trim();
                feldInfo.FeldGruppe = DbReader["FeldGruppe"].ToString().Trim();

                if (DbReader["FeldIndex"] != System.DBNull.Value)
                {
                    feldInfo.FeldGruppenIndex = Convert.ToInt32(DbReader["FeldIndex"]);
                }

                feldInfo.FeldAlias = DbReader["FeldAlias"].ToString().Trim();

                // An empty web alias falls back to the field name; for example, FeldName "PLZ"
                // without an alias is shown as "PLZ".
                if (feldInfo.FeldAlias == "")
                {
                    feldInfo.FeldAlias = feldInfo.FeldName;
                }

                feldInfo.FeldAlias_Ori = DbReader["FeldAlias_Ori"].ToString().Trim();

                if (feldInfo.FeldAlias_Ori == "")
                {
                    feldInfo.FeldAlias_Ori = feldInfo.FeldName;
                }

                feldInfo.FeldBeschreibung = DbReader["feldbeschreibung"].ToString().Trim();
                feldInfo.Steuerelement = DbReader["Steuerelement"].ToString().Trim();
                feldInfo.Format = DbReader["Format"].ToString().Trim();

                if (DbReader["fixiert"] != System.DBNull.Value)
                {
                    feldInfo.fixiert = Convert.ToBoolean(DbReader["fixiert"]);
                }

                // NULL keeps the defaults set in FeldInfo: true for editierbar and sichtbar, false
                // for fixiert and NichtLeer.
                if (DbReader["editierbar"] != System.DBNull.Value)
                {
                    feldInfo.editierbar = Convert.ToBoolean(DbReader["editierbar"]);
                }

                if (DbReader["sichtbar"] != System.DBNull.Value)
                {
                    feldInfo.sichtbar = Convert.ToBoolean(DbReader["sichtbar"]);
                }

                feldInfo.Valid_SQL = DbReader["Valid_SQL"].ToString().Trim();
                feldInfo.Valid_Meldung = DbReader["Valid_Meldung"].ToString().Trim();

                if (DbReader["NichtLeer"] != System.DBNull.Value)
                {
                    feldInfo.NichtLeer = Convert.ToBoolean(DbReader["NichtLeer"]);
                }

                string AuswahlSQL = DbReader["Auswahl_SQL"].ToString().Trim();

                // Auswahl_SQL runs against the attribute database and must return a column named
                // Wert.
                if (!string.IsNullOrEmpty(AuswahlSQL) && !AuswahlWerteErmitteln(TabInfo.Datenquelle, AuswahlSQL, out feldInfo.AuswahlListe))
                {
                    return false;
                }

                // vorhandene Sachinfowerte als Auswahlwerte ausgeben
                if (feldInfo.Steuerelement == "Eingabefeld_Auswahl")
                {
                    // Fields with Steuerelement "Eingabefeld_Auswahl" offer the distinct values
                    // already stored in the column, replacing any Auswahl_SQL list.
                    if (!VorhandeneWerteErmitteln(TabInfo, feldInfo.FeldName, out feldInfo.AuswahlListe))
                    {
                        return false;
                    }
                }

                string ReferenzSQL = DbReader["Referenz_SQL"].ToString().Trim();

                // Referenz_SQL must return the columns Wert and Schluessel. It replaces the choice
                // list and fills ReferenzWertMap.
                if (!string.IsNullOrEmpty(ReferenzSQL))
                {
                    if (!ReferenzWerteErmitteln(TabInfo.Datenquelle,
                        ReferenzSQL, out feldInfo.AuswahlListe, out feldInfo.ReferenzWertMap))
                    {
                        return false;
                    }
                }

                // Boolsche Felder
                if (feldInfo.FeldTyp == "Boolean")
                {
                    // Boolean fields always end up with this list. The leading empty entry lets
                    // the client clear the value, which OraWertFormatieren then turns into NULL.
                    feldInfo.AuswahlListe = new List<string>()
                    {
                        "",
                        "Ja",
                        "Nein"
                    };
                }

                FeldInfoListeAus.Add(feldInfo);
            }

            DbReader.Close();
            return true;
        }

        /// <summary>
        /// Reads column Wert from every row of the query on the attribute connection, keeping order
        /// and duplicates.
        /// </summary>
        private bool AuswahlWerteErmitteln(string DatenquelleEin, string SQLAuswahlEin,
            out List<string> AuswahlWerteAus)
        {
            AuswahlWerteAus = new List<string>();

            if (!m_DbOraSachinfo.SQLAbfrage(SQLAuswahlEin))
            {
                AusStatus = m_DbOraSachinfo.AusStatus;
                return false;
            }

            while (m_DbOraSachinfo.Reader.Read())
            {
                AuswahlWerteAus.Add(m_DbOraSachinfo.Reader["Wert"].ToString());
            }

            m_DbOraSachinfo.Reader.Close();

            return true;
        }

        /// <summary>
        /// Wraps the table SQL, with ^MutterIdKlausel removed, in a DISTINCT query. For example,
        /// field ORT and SQL "SELECT * FROM T WHERE 1=1 ^MutterIdKlausel" give "SELECT DISTINCT ORT
        /// as Wert FROM ( SELECT * FROM T WHERE 1=1 ) ORDER BY ORT".
        /// </summary>
        private bool VorhandeneWerteErmitteln(TabellenInfo TIEin, string FeldNameEin, out List<string> AuswahlWerteAus)
        {
            AuswahlWerteAus = new List<string>();

            string SQL = string.Format(@"
SELECT DISTINCT
 {0} as Wert
FROM
(
 {1}
)
ORDER BY
 {0}
", FeldNameEin, TIEin.SQL).Replace("^MutterIdKlausel", "");

            if (!m_DbOraSachinfo.SQLAbfrage(SQL))
            {
                AusStatus = m_DbOraSachinfo.AusStatus;
                return false;
            }

            while (m_DbOraSachinfo.Reader.Read())
            {
                AuswahlWerteAus.Add(m_DbOraSachinfo.Reader["Wert"].ToString());
            }

            m_DbOraSachinfo.Reader.Close();

            return true;
        }

        /// <summary>
        /// Wert and Schluessel are trimmed. A Wert that appears twice is listed twice but maps to
        /// the last Schluessel read.
        /// </summary>
        private bool ReferenzWerteErmitteln(string DatenquelleEin, string SQLReferenEin,
            out List<string> AuswahlWerteAus,
            out Dictionary<string, string> ReferenzWerteAus)
        {
            AuswahlWerteAus = new List<string>();
            ReferenzWerteAus = new Dictionary<string, string>();

            if (!m_DbOraSachinfo.SQLAbfrage(SQLReferenEin))
            {
                AusStatus = m_DbOraSachinfo.AusStatus;
                return false;
            }

            while (m_DbOraSachinfo.Reader.Read())
            {
                string Wert = m_DbOraSachinfo.Reader["Wert"].ToString().Trim();
                string Schlüssel = m_DbOraSachinfo.Reader["Schluessel"].ToString().Trim();

                AuswahlWerteAus.Add(Wert);
                ReferenzWerteAus[Wert] = Schlüssel;
            }

            m_DbOraSachinfo.Reader.Close();

            return true;
        }

        // Hochkommas für SQL-Zeichenketten verdoppeln
        private static string SqlWertMaskieren(string WertEin)
        {
            // Doubles single quotes for use inside a SQL string literal, so O'Neill becomes
            // O''Neill. A null input is returned unchanged.
            if (WertEin == null)
            {
                return WertEin;
            }

            return WertEin.Replace("'", "''");
        }

        /// <summary>
        /// Turns an input string into a SQL literal for the attribute database. Type cleanup comes
        /// first, then quoting: "" becomes NULL, dates become to_date('…','DD.MM.YYYY'), values
        /// found in ReferenzWertMap become their quoted key, and everything else is quoted with
        /// single quotes doubled. For example, Double "1,5" gives '1.5', Boolean "Ja" gives '1',
        /// and reference value "Mitte" with key "M" gives 'M'.
        /// </summary>
        private string OraWertFormatieren(FeldInfo FeldInfoEin, string EingabeWertEin)
        {
            string OraWert = EingabeWertEin.Trim();

            // Zahlen
            if (FeldInfoEin.FeldTyp == "Double" || FeldInfoEin.FeldTyp == "Decimal")
            {
                OraWert = OraWert.Replace(",", ".");
            }
            // Datum
            else if (FeldInfoEin.FeldTyp == "DateTime")
            {
                // Keeps only the date part: a value in the form "dd.mm.yyyy hh:mm:ss" is cut to
                // its first 10 characters to fit the DD.MM.YYYY mask.
                if (OraWert.Length > 10)
                {
                    OraWert = OraWert.Substring(0, 10);
                }
            }
            // Boolean
            else if (FeldInfoEin.FeldTyp == "Boolean")
            {
                // Other values, such as "" from the empty choice, pass through unchanged.
                switch (OraWert)
                {
                    case "Ja":
                        OraWert = "1";
                        break;
                    case "Nein":
                        OraWert = "0";
                        break;
                    default:
                        break;
                }
            }

            // leere Zeichenkette ist NULL
            if (OraWert == "")
            {
                // Tested after the trim and type cleanup, so input made only of whitespace also
                // becomes NULL.
                OraWert = "NULL";
            }
            else if (FeldInfoEin.FeldTyp == "DateTime")
            {
                OraWert = string.Format("to_date('{0}', 'DD.MM.YYYY')", OraWert);
            }
            else if (FeldInfoEin.ReferenzWertMap.ContainsKey(OraWert))
            {
                // The lookup uses the cleaned value: the client sends the display value and the
                // stored key is written.
                OraWert = "'" + FeldInfoEin.ReferenzWertMap[OraWert] + "'";
            }
            else
            {
                OraWert = "'" + OraWert.Replace("'", "''") + "'";
            }

            return OraWert;
        }

        /// <summary>
        /// Finds a column by matching SpaltenNameEin as a case-insensitive regex against each
        /// FeldName and returns the first hit. A name therefore also matches columns that merely
        /// contain it; for example, "NAME" matches "KURZNAME" if that column comes first. Returns
        /// false with "" when nothing matches.
        /// </summary>
        private bool SpaltenWertErmitteln(TabZeilenInfo TabZeileEin,
            string SpaltenNameEin, out string SpaltenWertAus)
        {
            SpaltenWertAus = "";
            bool fgSpaltenGefunden = false;

            foreach (TabSpaltenInfo tabSpalteInfo in TabZeileEin.TabSpaltenListe)
            {
                if (Regex.IsMatch(tabSpalteInfo.FeldName, SpaltenNameEin, RegexOptions.IgnoreCase) )
                {
                    SpaltenWertAus = tabSpalteInfo.Wert;
                    fgSpaltenGefunden = true;
                    break;
                }
            }

            return fgSpaltenGefunden;
        }

        /// <summary>
        /// Mirrors a record into the db3 database. It opens the database and starts a transaction
        /// on first use, reads the column list of the table named TabInfoEin.Id, inserts the row
        /// and, when requested, a matching [_CyraRia:T_Elemente] row.
        /// </summary>
        private bool cvUdvDb3Insert(TabellenInfo TabInfoEin, TabZeilenInfo TabZeileEin,
            bool fgCyraRia_T_Elemente_Insert_Ein = true)
        {
            if (m_DbUdvSQLite.Verbindung.State == ConnectionState.Closed)
            {
                string DbUdvDb3ConnectionString = string.Format("Data Source={0};FailIfMissing=true", m_DbUdvDb3Pfad);
                m_DbUdvSQLite.FehlerMeldungAusgeben = false;
                if (!m_DbUdvSQLite.Verbinden(DbUdvDb3ConnectionString))
                {
                    AusStatus = m_DbUdvSQLite.AusStatus;
                    return false;
                }

                m_DbUdvSQLite.FehlerMeldungAusgeben = false;
                m_DbUdvSQLite.TransaktionBeginnen();
            }

            // Metadaten von Tabelle ermitteln
            var DbFelderMap = new Dictionary<string, string>();
            // The column names come from the db3 table itself; the collected type is not used
            // below, only the name is checked.
            List<DBFeldInfo> DbFelderListe = m_DbUdvSQLite.Felder(TabInfoEin.Id);
            foreach (DBFeldInfo feldInfo in DbFelderListe)
            {
                DbFelderMap[feldInfo.Name] = feldInfo.Typ;
            }

            // Insert in SDF-Datenbank
            StringBuilder SbSpaltenAliasListe = new StringBuilder();
            StringBuilder SbWerteListe = new StringBuilder();
            // A value is written only when its field is known in FeldInfoMap and its original
            // alias exists as a db3 column; anything else is skipped without a message.
            foreach (TabSpaltenInfo SpaltenInfo in TabZeileEin.TabSpaltenListe)
            {
                if (! TabInfoEin.FeldInfoMap.ContainsKey(SpaltenInfo.FeldName) )
                {
                    continue;
                }

                var FeldInfo = TabInfoEin.FeldInfoMap[SpaltenInfo.FeldName];
                if (!DbFelderMap.ContainsKey(FeldInfo.FeldAlias_Ori))
                {
                    continue;
                }

                if (SbSpaltenAliasListe.Length > 0)
                {
                    SbSpaltenAliasListe.Append(", ");
                }
                SbSpaltenAliasListe.Append("[" + FeldInfo.FeldAlias_Ori + "]");

                string Wert = "";
                // Empty values become NULL regardless of the field type.
                if (SpaltenInfo.Wert == "")
                {
                    Wert = "NULL";
                }
                else if (FeldInfo.FeldTyp == "Boolean")
                {
                    if (Regex.IsMatch(SpaltenInfo.Wert, "Ja", RegexOptions.IgnoreCase))
                    {
                        Wert = "1";
                    }
                    else if (Regex.IsMatch(SpaltenInfo.Wert, "Nein", RegexOptions.IgnoreCase))
                    {
                        Wert = "0";
                    }
                    else
                    {
                        Wert = "";
                    }
                }
                else if (FeldInfo.FeldTyp == "Double" || FeldInfo.FeldTyp == "Decimal")
                {
                    // Numbers are written unquoted with a decimal dot, so "12,75" becomes 12.75.
                    Wert = SpaltenInfo.Wert.Replace(",", ".");
                }
                else if (FeldInfo.FeldTyp == "DateTime")
                {
                    if (SpaltenInfo.Wert.Length >= 10)
                    {
                        // Reorders "dd.mm.yyyy" (positions 0, 3 and 6) into 'yyyy-mm-dd 00:00:00';
                        // any time part of the input is dropped.
                        Wert = "'" + SpaltenInfo.Wert.Substring(6, 4)
                        + "-" + SpaltenInfo.Wert.Substring(3, 2)
                        + "-" + SpaltenInfo.Wert.Substring(0, 2)
                        + " 00:00:00'";
                    }
                }
                else if (FeldInfo.ReferenzWertMap.ContainsKey(FeldInfo.FeldName))
                {
                    Wert = "'" + FeldInfo.ReferenzWertMap[FeldInfo.FeldName] + "'";
                }
                else
                {
                    Wert = "'" + SpaltenInfo.Wert.Replace("'", "''") + "'";
                }

                if (SbWerteListe.Length > 0)
                {
                    SbWerteListe.Append(", ");
                }
                SbWerteListe.Append(Wert);
            }

            // The table name is the table Id and the columns use the original aliases, so db3
            // column names follow T_Sachdaten_Felder.FeldAlias.
            var SQL = string.Format(
        @"
INSERT INTO [{0}]
( {1} )
VALUES( {2} )
", TabInfoEin.Id, SbSpaltenAliasListe.ToString(), SbWerteListe.ToString());

            if (!m_DbUdvSQLite.SQLAktion(SQL))
            {
                AusStatus = m_DbUdvSQLite.AusStatus;
                return false;
            }

            // Insert in die Elementetabelle
            if ( fgCyraRia_T_Elemente_Insert_Ein )
            {
                // Skipped when fgCyraRia_T_Elemente_Insert_Ein is false. GrafikNeu passes false
                // for a sub-theme's child row, whose ENum already got an element row with the
                // master.
                SQL = string.Format(
        @"
	INSERT INTO [_CyraRia:T_Elemente]
	( SDFName, ENum, TabId, BezeichnerPfad )
	VALUES( '{0}', '{1}', '{2}', '{3}' )
	", TabInfoEin.DALSAREX_SDFName, TabZeileEin.ENumWert, TabInfoEin.Id, TabZeileEin.BezeichnerPfadWert);

                if (!m_DbUdvSQLite.SQLAktion(SQL))
                {
                    AusStatus = m_DbUdvSQLite.AusStatus;
                    return false;
                }
            }

            return true;
        }

        // Löschen des Sachdatensatzes aus der SDF-Datei
        // vorgeschaltetes Prüfergebnis der referentiellen Integrität
        private bool cvUdvDb3Loeschen(TabellenInfo TabInfoEin, TabZeilenInfo TabZeileEin)
        {
            // Removes a record and its element rows from the db3 database, opening the connection
            // and transaction on first use just like cvUdvDb3Insert.
            if (m_DbUdvSQLite.Verbindung.State == ConnectionState.Closed)
            {
                string DbUdvDb3ConnectionString = string.Format("Data Source={0};FailIfMissing=true", m_DbUdvDb3Pfad);
                m_DbUdvSQLite.FehlerMeldungAusgeben = false;
                if (!m_DbUdvSQLite.Verbinden(DbUdvDb3ConnectionString))
                {
                    AusStatus = m_DbUdvSQLite.AusStatus;
                    return false;
                }

                m_DbUdvSQLite.TransaktionBeginnen();
            }

            // wenn UDVSchlüsselfeld aus gleichnamiger Feldnamen des SDF's
            string SpaltenName = TabInfoEin.SchlüsselFeld;
            // The db3 column is named after the key field's original alias. Without FeldInfo for
            // the key, the key field name itself is used.
            if (TabInfoEin.FeldInfoMap.ContainsKey(TabInfoEin.SchlüsselFeld))
            {
                SpaltenName = TabInfoEin.FeldInfoMap[TabInfoEin.SchlüsselFeld].FeldAlias_Ori;
            }

            string SQL = string.Format(
        @"
DELETE FROM [{0}]
WHERE
 [{1}] = '{2}'
", TabInfoEin.Id, SpaltenName, SqlWertMaskieren(TabZeileEin.SchlüsselWert));

            if (!m_DbUdvSQLite.SQLAktion(SQL))
            {
                AusStatus = m_DbUdvSQLite.AusStatus;
                return false;
            }

            // Element rows are matched by SDF name and ENum, so every element row of that ENum in
            // this SDF is removed.
            SQL = string.Format(
        @"
DELETE FROM [_CyraRia:T_Elemente]
WHERE
 SDFName = '{0}'
 AND ENum = '{1}'
", TabInfoEin.DALSAREX_SDFName, SqlWertMaskieren(TabZeileEin.ENumWert));

            if (!m_DbUdvSQLite.SQLAktion(SQL))
            {
                AusStatus = m_DbUdvSQLite.AusStatus;
                return false;
            }

            return true;
        }

        // Themenbaum für Client-Webtree ausgeben
        public bool ThemenAusgeben(out List<ThemenInfo> WebUDVThemenAus)
        {
            // Lists all active themes ordered by name for the client's theme tree. It needs only
            // InitUdv and does not touch the cached theme.
            WebUDVThemenAus = new List<ThemenInfo>();

            // Udv.mdb, Parameter.mdb initialisieren
            if (!InitUdv())
            {
                return false;
            }

            string SQL = @"
SELECT 
 ot.[Name],
 ot.[Kategorie],
 
 ot.[UDV_Tabelle],
 
 st.Titel,
 st.[Datenquelle],
 st.[DALSAREX_FeatureClass],
 st.[DALSAREX_SDFName],

 ot.[Bearbeitung_Grafik],
 ot.[Bearbeitung_Sachdaten],
 
 ot.Grafik_Layer,
 ot.Grafik_Block,

 ot.AKS_Sicht
 
FROM
 [T_WebUDV_Themen] ot
  LEFT JOIN T_Sachdaten_Tabellen st
   ON st.Id=ot.UDV_Tabelle

WHERE
    ot.aktiv = true

ORDER BY
 ot.Name
        ";

            if (!m_DbUdvPara.SQLAbfrage(SQL))
            {
                AusStatus = m_DbUdvPara.AusStatus;
                return false;
            }

            var DbReader = m_DbUdvPara.Reader;
            // Fills name, category, table Id, feature class, view and the edit flags; layer and
            // block stay null in this list.
            while (DbReader.Read())
            {
                ThemenInfo themaInfo = new ThemenInfo();

                themaInfo.ThemenName = DbReader["Name"].ToString().Trim();
                themaInfo.Kategorie = DbReader["Kategorie"].ToString().Trim();
                themaInfo.UdvTabId = DbReader["UDV_Tabelle"].ToString().Trim();

                themaInfo.UdvTabId = DbReader["UDV_Tabelle"].ToString().Trim();
                themaInfo.Geometrie= DbReader["DALSAREX_FeatureClass"].ToString().Trim();
                themaInfo.AKS_Sicht = DbReader["AKS_Sicht"].ToString().Trim();

                themaInfo.Bearbeitung_Grafik = Convert.ToBoolean(DbReader["Bearbeitung_Grafik"]);
                themaInfo.Bearbeitung_Sachdaten = Convert.ToBoolean(DbReader["Bearbeitung_Sachdaten"]);

                WebUDVThemenAus.Add(themaInfo);
            }

            DbReader.Close();
            return true;
        }

        // DatenInfo (Tabelle mit Felder, die Daten) ausgeben
        public bool DatenAusgeben(string ThemaEin, out DatenInfo DatenInfoAus,
            bool fgNurSachdatenMitGrafik = true)
        {
            // Returns the current table's rows together with the metadata of its visible fields.
            // In sub-theme mode the cached child table is read and rows without a graphic are
            // kept. Otherwise the theme is initialized first and, by default, only rows with an
            // ENum are returned.
            DatenInfoAus = new DatenInfo();

            if (m_Unterthema.fgThemaInit)
            {
                fgNurSachdatenMitGrafik = false;
            }

            // WebUDVThema initialisieren
            else if (!InitWebThema(ThemaEin))
            {
                return false;
            }

            // TabelleInfo für Client mitliefern
            DatenInfoAus.TabInfo = m_TabellenInfo;

            // Sachdaten aus Oracle lesen
            string SQL = m_TabellenInfo.SQL;
            // The theme's WHERE and ORDER BY are applied around the table SQL as a subquery. For
            // example, WHERE "STATUS = 1" and ORDER BY "NAME" give "SELECT * FROM ( base ) WHERE
            // STATUS = 1 ORDER BY NAME".
            if (m_ThemenInfo.UDV_Tabelle_WHERE_Klausel != "")
            {
                SQL = string.Format(@"
SELECT
 *
FROM
(
  {0}
)
WHERE
 {1}
", m_TabellenInfo.SQL, m_ThemenInfo.UDV_Tabelle_WHERE_Klausel);

                if (m_ThemenInfo.UDV_Tabelle_ORDERBY_Klausel != "")
                {
                    SQL += string.Format("\n\nORDER BY\n{0}", m_ThemenInfo.UDV_Tabelle_ORDERBY_Klausel);
                }
            }
            else if (m_ThemenInfo.UDV_Tabelle_WHERE_Klausel == "" && m_ThemenInfo.UDV_Tabelle_ORDERBY_Klausel != "")
            {
                // When only ORDER BY is set, the subquery is wrapped just for sorting.
                SQL = string.Format(@"
SELECT
 *
FROM
(
  {0}
)
ORDER BY
 {1}
", m_TabellenInfo.SQL, m_ThemenInfo.UDV_Tabelle_ORDERBY_Klausel);
            }

            if (!m_DbOraSachinfo.SQLAbfrage(SQL))
            {
                AusStatus = m_DbOraSachinfo.AusStatus;
                return false;
            }

            var DbReader = m_DbOraSachinfo.Reader;
            while (DbReader.Read())
            {
                TabZeilenInfo TabZeileInfo;

                TabZeileLesen(DbReader, m_TabellenInfo, out TabZeileInfo);

                // With fgNurSachdatenMitGrafik set, a row is kept only if its ENumWert is not
                // empty.
                if (!fgNurSachdatenMitGrafik || !string.IsNullOrEmpty(TabZeileInfo.ENumWert))
                {
                    DatenInfoAus.DatenTabelle.Add(TabZeileInfo);
                }
            }

            DbReader.Close();

            // Only visible fields are reported, while the rows still carry every field.
            foreach (FeldInfo feldInfo in m_TabellenInfo.FeldInfoListe)
            {
                if (feldInfo.sichtbar)
                {
                    DatenInfoAus.FeldMetadatenListe.Add(feldInfo);
                }
            }

            return true;
        }

        // Geometrien ausgeben
        public bool GeometrienAusgeben(DatenInfo DatenInfoEin, out Dictionary<string, string> GeometrieMapAus)
        {
            // Builds a map from ENum to WKT for the given rows. Symbol tables with coordinate
            // fields get points built from the row values. Other tables read geometries from the
            // SDF through FDO, filtered on the collected ENums. An empty row list returns an empty
            // map.
            GeometrieMapAus = new Dictionary<string, string>();

            List<TabZeilenInfo> TabZeilenListe = DatenInfoEin.DatenTabelle;
            if (TabZeilenListe.Count == 0 )
            {
                return true;
            }

            // This is the point path; rows that lack an ENum or either coordinate are skipped.
            if (DatenInfoEin.TabInfo.DALSAREX_FeatureClass == "Symbol"
                && !string.IsNullOrEmpty(DatenInfoEin.TabInfo.DALSAREX_RechtswertFeld)
                && !string.IsNullOrEmpty(DatenInfoEin.TabInfo.DALSAREX_HochwertFeld))
            {

                foreach (TabZeilenInfo TabZeileInfo in TabZeilenListe)
                {
                    if (TabZeileInfo.ENumWert == "" || string.IsNullOrEmpty(TabZeileInfo.RechtsWert)
                        || string.IsNullOrEmpty(TabZeileInfo.HochWert))
                    {
                        continue;
                    }

                    // Commas become dots, so RechtsWert "3500000,5" and HochWert "5800000" give
                    // "POINT ( 3500000.5 5800000 )".
                    GeometrieMapAus[TabZeileInfo.ENumWert]
                        = string.Format("POINT ( {0} {1} )",
                           TabZeileInfo.RechtsWert.Replace(",", "."),
                            TabZeileInfo.HochWert.Replace(",", "."));
                }
            }
            else
            {
                // ENum-Liste aufbauen
                StringBuilder SbENumListe = new StringBuilder();

                foreach (TabZeilenInfo TabZeileInfo in TabZeilenListe)
                {
                    if (TabZeileInfo.ENumWert == "")
                    {
                        continue;
                    }

                    if (SbENumListe.Length > 0)
                    {
                        SbENumListe.Append(",");
                    }
                    // Each ENum is quoted, giving a filter like ENum IN ( '12','15' ).
                    SbENumListe.Append("'" + TabZeileInfo.ENumWert + "'");
                }

                IFeatureReader FeaturenListe = null;

                // *** FDO_Dienst verbinden ***
                using (SYVELIO.FdoDienste.FdoDienste FdoDienstGrafik = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider))
                {
                    // The SDF file path is <m_SDFOrdner>\<SDF name>.sdf.
                    string SdfOrdner = string.Format ("{0}\\{1}.sdf",m_SDFOrdner, m_TabellenInfo.DALSAREX_SDFName);
                    if (!File.Exists(SdfOrdner))
                    {
                        AusStatus = string.Format("kann {0} nicht finden", SdfOrdner);
                    }

                    if (!FdoDienstGrafik.VerbindungHerstellen(SdfOrdner, false))
                    {
                        AusStatus = FdoDienstGrafik.AusStatus;
                        return false;
                    }

                    FgfGeometryFactory gf = new FgfGeometryFactory();

                    // ****** Datensätze abfragen ******
                    try
                    {
                        ISelect FdoCmd = (ISelect)FdoDienstGrafik.m_Connection.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);
                        // The feature class name is "CyraRia:" followed by the theme's feature
                        // class.
                        String FeatureClassName = "CyraRia:" + m_ThemenInfo.Geometrie;
                        FdoCmd.SetFeatureClassName(FeatureClassName);
                        String Filter = string.Format("ENum IN ( {0} )", SbENumListe.ToString());
                        FdoCmd.SetFilter(Filter);
                        FeaturenListe = FdoCmd.Execute();

                        if (FeaturenListe != null)
                        {
                            while (FeaturenListe.ReadNext())
                            {
                                string ENum = FeaturenListe.GetString("ENum");
                                byte[] geomByte = FeaturenListe.GetGeometry("Geometrie");
                                // FDO returns geometry as FGF bytes, and FgfGeometryFactory turns
                                // them into a geometry whose Text is WKT. A later feature with the
                                // same ENum overwrites an earlier one in the map.
                                OSGeo.FDO.Geometry.IGeometry geom = gf.CreateGeometryFromFgf(geomByte);
                                GeometrieMapAus[ENum] = geom.Text;
                            }
                        }

                        // The reader is closed and disposed both on success and in the catch
                        // block.
                        if (FeaturenListe != null)
                        {
                            FeaturenListe.Close();
                            FeaturenListe.Dispose();
                        }
                    }
                    catch (Exception OSGeoFdoEx)
                    {
                        AusStatus = string.Format("FdoException: {0}", OSGeoFdoEx.Message + "\n" + OSGeoFdoEx.StackTrace);

                        if (FeaturenListe != null)
                        {
                            FeaturenListe.Close();
                            FeaturenListe.Dispose();
                        }

                        return false;
                    }
                }
            }

            return true;
        }

        // Zeile eines Tabelleninhalts als TabZeileInfo zurückgeben
        private bool TabZeileLesen(DbDataReader ReaderEin, TabellenInfo TabInfoEin, out TabZeilenInfo TabZeileAus)
        {
            // Converts the current reader row into display form. Each field of FeldInfoListe is
            // read by name, normalized by type, reverse-mapped through ReferenzWertMap and
            // optionally formatted. The columns named in TabInfoEin are copied into the row's key
            // values, and missing labels get fallbacks at the end.
            TabZeileAus = new TabZeilenInfo();

            TabZeileAus.BezeichnerName = TabInfoEin.Bezeichner;

            // Tabellenspalten aller angezeigten Felder mit Metadaten
            DbDataReader DbReader = ReaderEin;
            foreach (FeldInfo feldInfo in TabInfoEin.FeldInfoListe)
            {
                // Wert ermitteln
                TabSpaltenInfo TabSpalteInfo = new TabSpaltenInfo();
                TabSpalteInfo.FeldName = feldInfo.FeldName;
                // Reading by FeldName requires that the query returns a column with that name.
                // NULL reads as "".
                TabSpalteInfo.Wert = DbReader[feldInfo.FeldName].ToString().Trim();

                // Wert formatieren
                // Zahlenkomma zu Dezimalpunkt
                if (feldInfo.FeldTyp == "Decimal" || feldInfo.FeldTyp == "Double")
                {
                    TabSpalteInfo.Wert = TabSpalteInfo.Wert.Replace(",", ".");
                }
                // Datum keine Uhrzeit
                else if (feldInfo.FeldTyp == "DateTime")
                {
                    if (TabSpalteInfo.Wert.Length >= 10)
                    {
                        // Dates are cut to 10 characters, so "dd.mm.yyyy hh:mm:ss" keeps only
                        // "dd.mm.yyyy".
                        TabSpalteInfo.Wert = TabSpalteInfo.Wert.Substring(0, 10);
                    }
                }
                // Boolean
                else if (feldInfo.FeldTyp == "Boolean")
                {
                    // Stored 0 and 1 become "Nein" and "Ja"; any other value, such as "", stays as
                    // it is.
                    switch (TabSpalteInfo.Wert)
                    {
                        case "0":
                            TabSpalteInfo.Wert = "Nein";
                            break;
                        case "1":
                            TabSpalteInfo.Wert = "Ja";
                            break;
                        default:
                            break;
                    }
                }
                else if (feldInfo.ReferenzWertMap.Count > 0)
                {
                    // Reverse lookup: the first display value whose key equals the stored value
                    // replaces it. Unknown keys stay unchanged.
                    foreach (KeyValuePair<string, string> kvp in feldInfo.ReferenzWertMap)
                    {
                        if (kvp.Value == TabSpalteInfo.Wert)
                        {
                            TabSpalteInfo.Wert = kvp.Key;
                            break;
                        }
                    }
                }

                // Steuerelement Format
                if (TabSpalteInfo.Wert != "" && feldInfo.Format != "")
                {
                    if (feldInfo.FeldTyp == "Decimal" || feldInfo.FeldTyp == "Double")
                    {
                        decimal Zahl;
                        // new NumberFormatInfo() parses with '.' as the decimal separator, which
                        // matches the comma-to-dot step above. For example, "1234.5" with Format
                        // "F2" becomes "1234.50"; a decimal comma produced by the current culture
                        // is turned back into a dot.
                        if (decimal.TryParse(TabSpalteInfo.Wert, NumberStyles.Float
                            , new NumberFormatInfo(), out Zahl))
                        {
                            // Komma in Punkt
                            TabSpalteInfo.Wert = Zahl.ToString(feldInfo.Format).Replace(",", ".");
                        }
                    }
                }

                // One column can fill several key values when TabInfoEin names it in more than one
                // role.
                if (TabSpalteInfo.FeldName == TabInfoEin.BezeichnerFeld)
                {
                    TabZeileAus.BezeichnerWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.BezeichnerLangFeld)
                {
                    TabZeileAus.BezeichnerLangWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.BezeichnerPfadFeld)
                {
                    TabZeileAus.BezeichnerPfadWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.SchlüsselFeld)
                {
                    TabZeileAus.SchlüsselWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.DeskriptorFeld)
                {
                    TabZeileAus.DeskriptorWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.DALSAREX_ENumFeld)
                {
                    TabZeileAus.ENumWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.DALSAREX_LayernameFeld)
                {
                    TabZeileAus.LayerSollWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.DALSAREX_RechtswertFeld)
                {
                    TabZeileAus.RechtsWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.DALSAREX_HochwertFeld)
                {
                    TabZeileAus.HochWert = TabSpalteInfo.Wert;
                }

                // The fixed column names WEBUDV_TITEL, WEBUDV_UNTERTITEL and WEBUDV_KURZINFO
                // supply the client's title, subtitle and short info.
                if (TabSpalteInfo.FeldName == "WEBUDV_TITEL")
                {
                    TabZeileAus.WebUDV_Titel = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == "WEBUDV_UNTERTITEL")
                {
                    TabZeileAus.WebUDV_Untertitel = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == "WEBUDV_KURZINFO")
                {
                    TabZeileAus.WebUDV_Kurzinfo = TabSpalteInfo.Wert;
                }

                TabZeileAus.TabSpaltenListe.Add(TabSpalteInfo);
            }

            // Example: Bezeichner "Schacht" with label "S12" gives "[Schacht: S12]". In sub-theme
            // mode the master part is prepended, as in "[Master: M1] > [Schacht: S12]".
            if (string.IsNullOrEmpty(TabZeileAus.BezeichnerPfadWert))
            {
                if (!m_Unterthema.fgThemaInit)
                {
                    TabZeileAus.BezeichnerPfadWert = string.Format("[{0}: {1}]", TabInfoEin.Bezeichner, TabZeileAus.BezeichnerWert);
                }
                else
                {
                    TabZeileAus.BezeichnerPfadWert = string.Format("[{0}: {1}] > [{2}: {3}]",
                        m_Unterthema.MasterTabInfo.Bezeichner, m_Unterthema.MasterBezeichnerWertAktuell,
                        TabInfoEin.Bezeichner, TabZeileAus.BezeichnerWert);
                }
            }

            // The long label defaults to the short one.
            if (string.IsNullOrEmpty(TabZeileAus.BezeichnerLangWert))
            {
                TabZeileAus.BezeichnerLangWert = TabZeileAus.BezeichnerWert;
            }

            return true;
        }

        private bool DatensatzPrüfen(TabZeilenInfo TabZeileEin, out List<string> FehlerMeldugenAus)
        {
            // Validates a row before an update and collects the messages; returns false when any
            // message exists. Each field is looked up in m_TabellenInfo.FeldInfoMap.
            FehlerMeldugenAus = new List<string>();

            foreach (var SpaltenInfo in TabZeileEin.TabSpaltenListe)
            {
                // Feldinfo
                FeldInfo feldInfo = m_TabellenInfo.FeldInfoMap[SpaltenInfo.FeldName];
                // Read-only fields are not validated, since the update never writes them.
                if (!feldInfo.editierbar)
                {
                    continue;
                }

                // Each check below adds at most one message per field, and a failing type check
                // skips the Valid_SQL check.
                string Wert = SpaltenInfo.Wert.Trim();

                // nicht leer
                if (feldInfo.NichtLeer && Wert == "")
                {
                    string FehlerMeldung = string.Format("Feld: {0} - Eingabe erforderlich",
                        m_TabellenInfo.FeldInfoMap[SpaltenInfo.FeldName].FeldAlias_Ori);
                    FehlerMeldugenAus.Add(FehlerMeldung);
                    continue;
                }

                // Double
                if (feldInfo.FeldTyp == "Double" || feldInfo.FeldTyp == "Decimal")
                {
                    // A decimal comma is accepted: "3,5" is checked as "3.5".
                    Wert = Wert.Replace(",", ".");
                    if (!TypPruefen.IstDouble(Wert, true))
                    {
                        string FehlerMeldung = string.Format("Feld: {0} - unzulässiges Fließkommazahl",
                            m_TabellenInfo.FeldInfoMap[SpaltenInfo.FeldName].FeldAlias_Ori);
                        FehlerMeldugenAus.Add(FehlerMeldung);
                        continue;
                    }
                }
                // Int16
                else if (feldInfo.FeldTyp == "Int16")
                {
                    if (!TypPruefen.IstInt16(Wert, true))
                    {
                        string FehlerMeldung = string.Format("Feld: {0} - unzulässige Ganzzahl",
                            m_TabellenInfo.FeldInfoMap[SpaltenInfo.FeldName].FeldAlias_Ori);
                        FehlerMeldugenAus.Add(FehlerMeldung);
                        continue;
                    }
                }
                // Int32
                else if (feldInfo.FeldTyp == "Int32")
                {
                    if (!TypPruefen.IstInt32(Wert, true))
                    {
                        string FehlerMeldung = string.Format("Feld: {0} - unzulässige Ganzzahl",
                            m_TabellenInfo.FeldInfoMap[SpaltenInfo.FeldName].FeldAlias_Ori);
                        FehlerMeldugenAus.Add(FehlerMeldung);
                        continue;
                    }
                }
                // Int64
                else if (feldInfo.FeldTyp == "Int64")
                {
                    if (!TypPruefen.IstInt64(Wert, true))
                    {
                        string FehlerMeldung = string.Format("Feld: {0} - unzulässige Ganzzahl",
                            m_TabellenInfo.FeldInfoMap[SpaltenInfo.FeldName].FeldAlias_Ori);
                        FehlerMeldugenAus.Add(FehlerMeldung);
                        continue;
                    }
                }
                // Datetime
                else if (feldInfo.FeldTyp == "DateTime")
                {
                    // Date values are checked only on their first 10 characters.
                    if (Wert.Length > 10)
                    {
                        Wert = Wert.Substring(0, 10);
                    }

                    if (!TypPruefen.IstDatum(Wert, true))
                    {
                        string FehlerMeldung = string.Format("Feld: {0} - unzulässiges Datum",
                            m_TabellenInfo.FeldInfoMap[SpaltenInfo.FeldName].FeldAlias_Ori);
                        FehlerMeldugenAus.Add(FehlerMeldung);
                        continue;
                    }
                }

                // SQL-Abfrage von Prüfungen
                if (feldInfo.Valid_SQL != "")
                {
                    // ^W is replaced by the escaped value. For example, Valid_SQL "SELECT 1 FROM T
                    // WHERE CODE = '^W'" with input "A'1" becomes "... CODE = 'A''1'".
                    string SQL = feldInfo.Valid_SQL.Replace("^W", SqlWertMaskieren(Wert));

                    if (!m_DbOraSachinfo.SQLAbfrage(SQL))
                    {
                        AusStatus = m_DbOraSachinfo.AusStatus;
                    }
                    else if (!m_DbOraSachinfo.Reader.Read())
                    {
                        // The configured Valid_Meldung is appended after a colon when it is set.
                        string FehlerMeldung = string.Format("Feld: {0} - Eingabe unzulässig{1}",
                            m_TabellenInfo.FeldInfoMap[SpaltenInfo.FeldName].FeldAlias_Ori,
                           (feldInfo.Valid_Meldung != "" ? ": " + feldInfo.Valid_Meldung : ""));
                        FehlerMeldugenAus.Add(FehlerMeldung);
                    }
                }
            }

            if (FehlerMeldugenAus.Count > 0)
            {
                return false;
            }

            return true;
        }

        // aktualisieren des Sachdatensatzes
        public bool DatensatzAktualisieren(string ThemaEin, ref TabZeilenInfo TabZeileEin,
            out List<string> FehlerMeldugenAus)
        {
            // Validates the row and builds a SET list of the editable columns that exist in the
            // physical table. It then updates by key, re-reads the record through the table SQL
            // and returns it in TabZeileEin. With no editable columns, nothing is written and
            // TabZeileEin stays as sent.
            FehlerMeldugenAus = new List<string>();

            // WebUDVThema initialisieren
            if (!m_Unterthema.fgThemaInit && !InitWebThema(ThemaEin))
            {
                return false;
            }

            // Info über die Felder der Tabelle
            TabellenInfo tabInfo = m_TabellenInfo;

            // Datensatzprüfung
            if (!DatensatzPrüfen(TabZeileEin, out FehlerMeldugenAus))
            {
                return false;
            }

            // Oracle-Transaktion beginnen
            m_DbOraSachinfo.TransaktionBeginnen();

            // Set_Liste für die editierbaren Felder der Tabelle aufbauen
            StringBuilder SbSetListe = new StringBuilder();
            string Update;

            // Update des Sachdatensatzes
            foreach (var SpaltenInfo in TabZeileEin.TabSpaltenListe)
            {
                // nur editierbare Tabellenfelder
                FeldInfo feldInfo = tabInfo.FeldInfoMap[SpaltenInfo.FeldName];
                // Fields that exist only in the table SQL and not in the physical table, as well
                // as read-only fields, are left out of the SET list.
                if (!m_DbFelderMap.ContainsKey(SpaltenInfo.FeldName) || !feldInfo.editierbar)
                {
                    continue;
                }

                // Field-Info
                string OraWert = OraWertFormatieren(feldInfo, SpaltenInfo.Wert);

                // Set-Liste
                Update = string.Format(@"
#{0}# = {1}
".Replace("#", m_DbTrenner), SpaltenInfo.FeldName, OraWert);
                // Entries are joined with ",\n", giving something like "NAME" = 'X', followed by
                // the next column on its own line.
                if (SbSetListe.Length > 0)
                {
                    SbSetListe.Append(",\n");
                }
                SbSetListe.Append(Update);
            }
            if (FehlerMeldugenAus.Count > 0)
            {
                m_DbOraSachinfo.TransaktionAbbrechen();
                return false;
            }

            // Execute
            if (SbSetListe.Length > 0)
            {
                // A dotted table name is quoted part by part: "SCHEMA.TAB" becomes "SCHEMA"."TAB"
                // once the outer delimiters are added.
                string SQL = string.Format(@"
	UPDATE #{0}#
	SET {1}
	WHERE
	 #{2}# = '{3}'
	".Replace("#", m_DbTrenner), tabInfo.Tabelle.Replace(".", "\".\""),
       SbSetListe.ToString(), tabInfo.SchlüsselFeld,
        SqlWertMaskieren(TabZeileEin.SchlüsselWert));

                if (!m_DbOraSachinfo.SQLAktion(SQL))
                {
                    AusStatus = m_DbOraSachinfo.AusStatus;
                    return false;
                }

                // *** Aktualisieren des DatensatzInfo ***
                SQL = string.Format(@"
SELECT
 *
FROM
(
 {0}
)
WHERE
 #{1}# = '{2}'
".Replace('#', '"'), tabInfo.SQL.Replace("^MutterIdKlausel", ""), tabInfo.SchlüsselFeld, SqlWertMaskieren(TabZeileEin.SchlüsselWert));

                // The re-read removes ^MutterIdKlausel so the record is found without the master
                // filter.
                if (!m_DbOraSachinfo.SQLAbfrage(SQL))
                {
                    AusStatus = m_DbOraSachinfo.AusStatus;
                    return false;
                }

                // The fresh row replaces the caller's TabZeileEin, so formats, reference values
                // and labels reflect what the database now holds. If no row is found, the caller
                // keeps its own values.
                if (m_DbOraSachinfo.Reader.Read())
                {
                    // TabInfoEin: nicht ändern
                    if (!TabZeileLesen(m_DbOraSachinfo.Reader, tabInfo, out TabZeileEin))
                    {
                        return false;
                    }
                    m_DbOraSachinfo.Reader.Close();
                }

                // Transaktion festschreiben
                m_DbOraSachinfo.TransaktionBeenden();
            }

            return true;
        }

        // erstelle leeren Sachdatensatz
        public bool DatensatzNeuErstellen(string ThemaEin, out TabZeilenInfo TabZeileAus)
        {
            // Creates a record for the current table and returns it in display form. Start values
            // come from non-nullable columns ("0") and the SQL_Neu queries. The row is then
            // inserted into the attribute table, read back by its key and converted for the
            // client.
            TabZeileAus = new TabZeilenInfo();

            // WebUDVThema initialisieren
            if (!m_Unterthema.fgThemaInit && !InitWebThema(ThemaEin))
            {
                return false;
            }

            string SQL;

            // Info über die Felder der Tabelle
            TabellenInfo tabInfo = m_TabellenInfo;

            TabZeileAus.BezeichnerName = tabInfo.Bezeichner;

            var sachSatzMap = new Dictionary<string, TabSpaltenInfo>();
            // sachSatzMap holds the same TabSpaltenInfo objects as TabZeileAus, so writes through
            // the map change the returned row.
            foreach (FeldInfo feldInfo in tabInfo.FeldInfoListe)
            {
                // anzuzeigende Spaltenwerttabelle aufbauen
                TabSpaltenInfo TabSpalteInfo = new TabSpaltenInfo();
                TabSpalteInfo.FeldName = feldInfo.FeldName;
                TabSpalteInfo.Wert = "";
                TabZeileAus.TabSpaltenListe.Add(TabSpalteInfo);

                sachSatzMap[feldInfo.FeldName] = TabSpalteInfo;
            }

            // Nicht-Nullable
            foreach (KeyValuePair<string, DBFeldInfo> kvp in m_DbFelderMap)
            {
                string SpaltenName = kvp.Key;
                // Non-nullable columns get "0" as their start value; OraWertFormatieren later
                // writes it as the literal '0'.
                if (!kvp.Value.Nullable && sachSatzMap.ContainsKey(SpaltenName))
                {
                    sachSatzMap[SpaltenName].Wert = "0";
                }
            }

            // Sonderfälle: Autofields, mehrere Abfragen in SQL_Neu durch '#' getrennt
            try
            {
                if (tabInfo.SQL_Neu != "")
                {
                    // Each '#'-separated part is a query whose placeholders are filled before it
                    // runs. A later query overrides values set by an earlier one for the same
                    // column.
                    string[] Autowerte = tabInfo.SQL_Neu.Split('#');
                    foreach (string Autowert in Autowerte)
                    {
                        SQL = PlatzhalterErsetzen(Autowert);
                        // ^MutterId becomes the quoted master key; for example, master key 17
                        // becomes '17'.
                        SQL = SQL.Replace("^MutterId", "'" + SqlWertMaskieren(m_Unterthema.MasterSchlüsselWertAktuell) + "'");

                        if (!m_DbOraSachinfo.SQLAbfrage(SQL))
                        {
                            AusStatus = m_DbOraSachinfo.AusStatus;
                            return false;
                        }

                        // Only the first row of each query is used. A query without rows leaves
                        // the values unchanged.
                        if (m_DbOraSachinfo.Reader.Read())
                        {
                            for (int i = 0; i < m_DbOraSachinfo.Reader.FieldCount; i++)
                            {
                                string colName = m_DbOraSachinfo.Reader.GetName(i);
                                string typeName = m_DbOraSachinfo.Reader.GetFieldType(i).ToString();

                                string SpaltenWert = "";
                                Object colValue = m_DbOraSachinfo.Reader.GetValue(i);
                                SpaltenWert = colValue.ToString();

                                try
                                {
                                    if (colValue == System.DBNull.Value)
                                    {
                                        SpaltenWert = "";
                                    }
                                    else
                                    {
                                        SpaltenWert = colValue.ToString();
                                    }
                                }
                                catch (Exception e)
                                {
                                    AusStatus = string.Format("Feld: {0}  Wert: {1}\n{2}", colName,
                                        m_DbOraSachinfo.Reader.GetInt32(i), e.Message);
                                    return false;
                                }

                                // Result columns that are not fields of the table are ignored.
                                if (tabInfo.FeldInfoMap.ContainsKey(colName))
                                {
                                    sachSatzMap[colName].Wert = SpaltenWert;

                                    if (colName == m_TabellenInfo.SchlüsselFeld)
                                    {
                                        TabZeileAus.SchlüsselWert = SpaltenWert;
                                    }
                                    // The mother column always receives the current master key,
                                    // whatever the query returned.
                                    if (colName == m_TabellenInfo.MutterIdFeld)
                                    {
                                        sachSatzMap[colName].Wert
                                            = m_Unterthema.MasterSchlüsselWertAktuell;
                                    }
                                    if (colName == tabInfo.BezeichnerFeld)
                                    {
                                        TabZeileAus.BezeichnerWert = SpaltenWert;
                                    }
                                    if (colName == tabInfo.BezeichnerLangFeld)
                                    {
                                        TabZeileAus.BezeichnerLangWert = SpaltenWert;
                                    }
                                    if (colName == tabInfo.BezeichnerPfadFeld)
                                    {
                                        TabZeileAus.BezeichnerPfadWert = SpaltenWert;
                                    }
                                    if (colName == tabInfo.DeskriptorFeld)
                                    {
                                        TabZeileAus.DeskriptorWert = SpaltenWert;
                                    }
                                    if (colName == tabInfo.DALSAREX_ENumFeld)
                                    {
                                        TabZeileAus.ENumWert = SpaltenWert;
                                    }
                                    if (colName == tabInfo.DALSAREX_LayernameFeld)
                                    {
                                        TabZeileAus.LayerSollWert = SpaltenWert;
                                    }
                                }
                            }

                            m_DbOraSachinfo.Reader.Close();
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                AusStatus = ee.Message;
                return false;
            }

            // Sepates ASP-INSERT, weil: 1. enthaltene Sequences nicht als Expression erkannt werden können und
            // 2. können mehrere Sequences in einer Inser-Anweisung nicht ausgeführt werden.
            StringBuilder SbSpaltenListe = new StringBuilder();
            // Column list and value list are built in the same FeldInfoListe order with the same
            // filter, so their positions line up.
            foreach (FeldInfo feldInfo in tabInfo.FeldInfoListe)
            {
                if (m_DbFelderMap.ContainsKey(feldInfo.FeldName))
                {
                    if (SbSpaltenListe.Length > 0)
                    {
                        SbSpaltenListe.Append(", ");
                    }
                    SbSpaltenListe.Append(m_DbTrenner);
                    SbSpaltenListe.Append(feldInfo.FeldName);
                    SbSpaltenListe.Append(m_DbTrenner);
                }
            }

            // Holds the key in its SQL literal form, such as '4711' or NULL, which is why the
            // re-read query inserts it without adding quotes.
            string Schlüsselwert = "";

            // WerteListe f. unvollst. SQL-Insert aufbauen
            StringBuilder SbWerteListe = new StringBuilder();
            foreach (FeldInfo feldInfo in tabInfo.FeldInfoListe)
            {
                if (m_DbFelderMap.ContainsKey(feldInfo.FeldName))
                {
                    if (SbWerteListe.Length > 0)
                    {
                        SbWerteListe.Append(", ");
                    }

                    // Values pass through OraWertFormatieren, so "" becomes NULL and display
                    // values become reference keys.
                    string Wert = OraWertFormatieren(feldInfo, sachSatzMap[feldInfo.FeldName].Wert);

                    //wenn Erstanlage auf dem Master für das MutterFeld der Unterthemen
                    if (feldInfo.FeldName == m_TabellenInfo.MutterIdFeld)
                    {
                        // Overrides the formatted value with the quoted master key, so a child row
                        // points to the current master.
                        Wert = "'" + SqlWertMaskieren(m_Unterthema.MasterSchlüsselWertAktuell) + "'";
                    }

                    if (feldInfo.FeldName == m_TabellenInfo.SchlüsselFeld)
                    {
                        Schlüsselwert = Wert;
                    }

                    SbWerteListe.Append(Wert);
                }
            }

            // Oracle insert
            String SQL2 = string.Format(@"
INSERT INTO {0}{1}{0}
( {2} )
VALUES( {3} )
", m_DbTrenner, tabInfo.Tabelle.Replace(".", "\".\""),
                SbSpaltenListe.ToString(), SbWerteListe.ToString());

            // Runs inside the transaction started at connect time; nothing is committed here.
            if (!m_DbOraSachinfo.SQLAktion(SQL2) )
            {
                AusStatus = m_DbOraSachinfo.AusStatus;
                return false;
            }

            // eingefügten Datensatz neu lesen
            SQL = string.Format(@"
SELECT
 *
FROM
(
 {0}
)
WHERE
 #{1}# = {2}
".Replace('#', '"'), m_TabellenInfo.SQL, m_TabellenInfo.SchlüsselFeld, Schlüsselwert).Replace("^MutterIdKlausel", "");

            // Re-reads by key through the table SQL with ^MutterIdKlausel removed, so values the
            // database set during the insert show up in the returned record.
            if (!m_DbOraSachinfo.SQLAbfrage(SQL))
            {
                AusStatus = m_DbOraSachinfo.AusStatus;
                return false;
            }

            if (m_DbOraSachinfo.Reader.Read())
            {
                for (int i = 0; i < m_DbOraSachinfo.Reader.FieldCount; i++)
                {
                    string colName = m_DbOraSachinfo.Reader.GetName(i);

                    string SpaltenWert = "";
                    Object colValue = m_DbOraSachinfo.Reader.GetValue(i);
                    SpaltenWert = colValue.ToString();

                    // typeName drops the "System." prefix so it can be compared with "DateTime"
                    // and "Boolean".
                    string typeName = m_DbOraSachinfo.Reader.GetFieldType(i).ToString().Replace("System.", "");
                    try
                    {
                        if (colValue == System.DBNull.Value)
                        {
                            SpaltenWert = "";
                        }
                        else if (typeName == "DateTime")
                        {
                            // The date text is cut to 10 characters, and its layout depends on the
                            // current culture's date format.
                            SpaltenWert = Convert.ToDateTime(colValue).ToString();
                            if (SpaltenWert.Length > 10)
                            {
                                SpaltenWert = SpaltenWert.Substring(0, 10);
                            }
                        }
                        else if (typeName == "Boolean")
                        {
                            // Booleans become "Ja" or "Nein", matching the form TabZeileLesen
                            // produces.
                            if (Convert.ToBoolean(colValue))
                            {
                                SpaltenWert = "Ja";
                            }
                            else
                            {
                                SpaltenWert = "Nein";
                            }
                        }
                        else
                        {
                            SpaltenWert = colValue.ToString();
                        }

                        // Columns that are not fields of the table are skipped before any mapping.
                        if (!tabInfo.FeldInfoMap.ContainsKey(colName))
                        {
                            continue;
                        }

                        sachSatzMap[colName].Wert = SpaltenWert;
                    }
                    catch (Exception e)
                    {
                        AusStatus = string.Format("Feld: {0}  Wert: {1}\n{2}", colName,
                            m_DbOraSachinfo.Reader.GetInt32(i), e.Message);
                        return false;
                    }

                    if (colName == m_TabellenInfo.SchlüsselFeld)
                    {
                        TabZeileAus.SchlüsselWert = SpaltenWert;
                    }
                    if (colName == m_TabellenInfo.MutterIdFeld)
                    {
                        sachSatzMap[colName].Wert = m_Unterthema.MasterSchlüsselWertAktuell;
                    }
                    if (colName == tabInfo.BezeichnerFeld)
                    {
                        TabZeileAus.BezeichnerWert = SpaltenWert;
                    }
                    if (colName == tabInfo.BezeichnerLangFeld)
                    {
                        TabZeileAus.BezeichnerLangWert = SpaltenWert;
                    }
                    if (colName == tabInfo.BezeichnerPfadFeld)
                    {
                        TabZeileAus.BezeichnerPfadWert = SpaltenWert;
                    }
                    if (colName == tabInfo.DeskriptorFeld)
                    {
                        TabZeileAus.DeskriptorWert = SpaltenWert;
                    }
                    if (colName == tabInfo.DALSAREX_ENumFeld)
                    {
                        TabZeileAus.ENumWert = SpaltenWert;
                    }
                    if (colName == tabInfo.DALSAREX_LayernameFeld)
                    {
                        TabZeileAus.LayerSollWert = SpaltenWert;
                    }
                }

                m_DbOraSachinfo.Reader.Close();
            }

            // Spaltenwerte übernehmen
            foreach (TabSpaltenInfo TabSpalteInfo in TabZeileAus.TabSpaltenListe)
            {
                if (sachSatzMap.ContainsKey(TabSpalteInfo.FeldName))
                {
                    TabSpalteInfo.Wert = sachSatzMap[TabSpalteInfo.FeldName].Wert;
                }
            }

            // Applies the same label fallbacks as TabZeileLesen, based on BezeichnerName.
            if (string.IsNullOrEmpty(TabZeileAus.BezeichnerPfadWert))
            {
                if (!m_Unterthema.fgThemaInit)
                {
                    TabZeileAus.BezeichnerPfadWert = string.Format("[{0}: {1}]", TabZeileAus.BezeichnerName, TabZeileAus.BezeichnerWert);
                }
                else
                {
                    TabZeileAus.BezeichnerPfadWert = string.Format("[{0}: {1}] > [{2}: {3}]",
                        m_Unterthema.MasterTabInfo.Bezeichner, m_Unterthema.MasterBezeichnerWertAktuell,
                        TabZeileAus.BezeichnerName, TabZeileAus.BezeichnerWert);
                }
            }

            if (string.IsNullOrEmpty(TabZeileAus.BezeichnerLangWert))
            {
                TabZeileAus.BezeichnerLangWert = TabZeileAus.BezeichnerWert;
            }

            return true;
        }

        // Sachdatensatz löschen
        public bool DatensatzLoeschen(string ThemaEin, TabZeilenInfo TabZeileLoeschenEin)
        {
            // In sub-theme mode the sub-theme stays active, since InitWebUnterthema returns at
            // once when it is already initialized.
            if (m_Unterthema.fgThemaInit)
            {
                if (!InitWebUnterthema(ThemaEin))
                {
                    return false;
                }
            }
            // WebUDVThema initialisieren
            else if (!InitWebThema(ThemaEin))
            {
                return false;
            }

            // Info über die Felder der Tabelle
            TabellenInfo tabInfo = m_TabellenInfo;

            // Schlüsselwert nachträglich prüfen
            if (string.IsNullOrEmpty(tabInfo.SchlüsselFeld) || string.IsNullOrEmpty(TabZeileLoeschenEin.SchlüsselWert))
            {
                // Without a key field or key value no DELETE is built, so the statement never runs
                // with an empty filter.
                AusStatus = "kann Schlüsselfeld des Datensatzes nicht ermitteln";
                return false;
            }

            string SQL = string.Format(@"
DELETE FROM {0}{1}{0}
WHERE
 {0}{2}{0} = '{3}'
", m_DbTrenner, tabInfo.Tabelle.Replace(".", "\".\""), tabInfo.SchlüsselFeld, SqlWertMaskieren(TabZeileLoeschenEin.SchlüsselWert));

            // Deletes only in the attribute table. Graphics and db3 rows are handled by
            // GrafikLoeschen.
            if (!m_DbOraSachinfo.SQLAktion(SQL))
            {
                AusStatus = m_DbOraSachinfo.AusStatus;
                return false;
            }

            return true;
        }

        // neue Grafik einfügen
        public bool GrafikNeu(string ThemaEin, string WktEin, TabZeilenInfo TabZeileEin, out int ENumAus, bool fgUnterthemaInsertEin = true)
        {
            // Writes the graphic for a record and mirrors it into the db3 database and the SDF
            // file. In a single theme, the client's WKT is checked and written via CyraRia, which
            // yields ENumAus; in sub-theme mode, the master's ENum and WKT are reused. Afterwards
            // the db3 rows are refreshed, the old SDF features removed, and the geometry written
            // again, plus one copy per matching grouping rule.
            string SQL;
            TabellenInfo TabInfoTablToEdit = null;
            TabZeilenInfo TabZeileToEdit = null;

            // Layer for the SDF feature: the master's layer in sub-theme mode, otherwise the
            // theme's Grafik_Layer.
            string DefaultLayer = "";
            
            ENumAus = 0;
            
            // Unterthemen
            if (m_Unterthema.fgThemaInit)
            {
                TabInfoTablToEdit = m_Unterthema.MasterTabInfo;
                TabZeileToEdit = TabZeileEin;
                // The client's WKT is ignored in sub-theme mode; the master geometry stored by the
                // Unterthema_Master_Wählen methods is used instead.
                WktEin = m_Unterthema.MasterWKT;

                // 1. Master-Daten ermitteln (Info: TabZeile neu von der DB einladen, damit Format etc. greift)
                SQL = string.Format(@"
SELECT
 *
FROM
(
 {0}
)
WHERE
 #{1}# = '{2}'
".Replace('#', '"'), m_Unterthema.MasterTabInfo.SQL, m_Unterthema.MasterTabInfo.SchlüsselFeld, SqlWertMaskieren(m_Unterthema.MasterSchlüsselWertAktuell));

                if (!m_DbOraSachinfo.SQLAbfrage(SQL))
                {
                    AusStatus = m_DbOraSachinfo.AusStatus;
                    return false;
                }

                if (m_DbOraSachinfo.Reader.Read())
                {
                    // TabZeileEin is replaced by the master row, so the descriptor and label
                    // checks below use master values.
                    if (!UnterThema_TabZeileMasterLesen(m_DbOraSachinfo.Reader, out TabZeileEin))
                    {
                        return false;
                    }

                    m_DbOraSachinfo.Reader.Close();
                }

                // 2. Unterthemen-Daten ermitteln (Info: TabZeile neu von der DB einladen, damit Format etc. greift)
                SQL = string.Format(@"
SELECT
 *
FROM
(
 {0}
)
WHERE
 #{1}# = '{2}'
".Replace('#', '"'),
     m_TabellenInfo.SQL.Replace("^MutterIdKlausel", m_TabellenInfo.SQL_MutterIdKlausel)
     .Replace("^MutterId", "'" + SqlWertMaskieren(m_Unterthema.MasterSchlüsselWertAktuell) + "'"),
        m_TabellenInfo.SchlüsselFeld, SqlWertMaskieren(TabZeileToEdit.SchlüsselWert));

                if (!m_DbOraSachinfo.SQLAbfrage(SQL))
                {
                    AusStatus = m_DbOraSachinfo.AusStatus;
                    return false;
                }

                // TabZeileToEdit becomes the freshly read child row. Its SQL had ^MutterIdKlausel
                // replaced before ^MutterId, so the longer placeholder stays intact.
                if (m_DbOraSachinfo.Reader.Read())
                {
                    // TabInfoEin: nicht ändern
                    if (!TabZeileLesen(m_DbOraSachinfo.Reader, m_TabellenInfo, out TabZeileToEdit))
                    {
                        return false;
                    }
                    m_DbOraSachinfo.Reader.Close();
                }

                DefaultLayer = m_Unterthema.MasterLayer;
            }
            // Einzelthemen
            else
            {
                // WebUDVThema initialisieren
                if (!InitWebThema(ThemaEin))
                {
                    return false;
                }

                TabInfoTablToEdit = m_TabellenInfo;
                TabZeileToEdit = TabZeileEin;

                DefaultLayer = m_ThemenInfo.Grafik_Layer;
            }


            // ####################### Pflichtfelder prüfen ######################################
            // DalsaRex_SDFName
            if (TabInfoTablToEdit.DALSAREX_SDFName == "")
            {
                // Required metadata: the SDF name, descriptor name and descriptor field must be
                // configured for the table whose graphic is written.
                AusStatus = string.Format("Tabelle: {0} - SDFName nicht definiert", TabInfoTablToEdit.Id);
                return false;
            }

            // DeskriptorName
            if (TabInfoTablToEdit.DeskriptorName == "")
            {
                AusStatus = string.Format("Tabelle: {0} - DeskriptorName nicht definiert", TabInfoTablToEdit.Id);
                return false;
            }

            // DeskriptorFeld
            if (TabInfoTablToEdit.DeskriptorFeld == "")
            {
                AusStatus = string.Format("Tabelle: {0} - DeskriptorFeld nicht definiert", TabInfoTablToEdit.Id);
                return false;
            }

            // The descriptor value comes from TabZeileEin, which in sub-theme mode is the master
            // row.
            var Deskriptor = TabZeileEin.DeskriptorWert;
            if (Deskriptor == "")
            {
                AusStatus = string.Format("kein Wert für Deskriptor: {0} gefunden", TabInfoTablToEdit.DeskriptorName);
                return false;
            }

            // nicht SYVELIO-korrekt, weil außerhalb einer sinnvollen Transaktion
            NetTopologySuite.Geometries.Geometry GeometryEx = null;
            if (!m_Unterthema.fgThemaInit)
            {
                WKTReader wKTReader = new WKTReader();
                // An empty or unreadable WKT is rejected before anything is written.
                GeometryEx = string.IsNullOrEmpty(WktEin) ? null : wKTReader.Read(WktEin) as NetTopologySuite.Geometries.Geometry;
                if (GeometryEx == null)
                {
                    AusStatus = "kann WKT nicht lesen";
                    return false;
                }

                // The geometry type must fit the feature class: Polygon or MultiPolygon for
                // "Polygon", LineString for "Polylinie", Point for "Symbol". For example, a POINT
                // for a "Polygon" table is rejected.
                bool fgPolygon = Regex.IsMatch(GeometryEx.GeometryType, "^Polygon$|^MultiPolygon$", RegexOptions.IgnoreCase)
                    && TabInfoTablToEdit.DALSAREX_FeatureClass == "Polygon";
                bool fgLinie = Regex.IsMatch(GeometryEx.GeometryType, "^LineString$", RegexOptions.IgnoreCase)
                    && TabInfoTablToEdit.DALSAREX_FeatureClass == "Polylinie";
                bool fgPunkt = Regex.IsMatch(GeometryEx.GeometryType, "^Point$", RegexOptions.IgnoreCase)
                    && TabInfoTablToEdit.DALSAREX_FeatureClass == "Symbol";

                if (!fgPolygon && !fgLinie && !fgPunkt)
                {
                    AusStatus = "als Geometrien sind nur zulässig: Point, Linestring, Polygon, MultPolygon";
                    return false;
                }
            }

            // ####################### SYVELIO-Grafikeigenschaften ######################################
            string TooltipWert, LayerNeuWert, ErstanlageBezeichnerWert;
            if (!m_Unterthema.fgThemaInit)
            {
                // Certain SDF names are mapped to other names before CyraRia is built. This branch
                // has three mappings; the sub-theme branch below has two.
                string DALSAREX_SDFName_Korrektur = TabInfoTablToEdit.DALSAREX_SDFName;
                if (DALSAREX_SDFName_Korrektur == "LORBEVEL_LWL_MASTERPLAN")
                {
                    DALSAREX_SDFName_Korrektur = "LORBEVEL_LWLMP_PLANUNG";
                }
                else if (DALSAREX_SDFName_Korrektur == "OBVIRO_WERKREINIGUNG")
                {
                    DALSAREX_SDFName_Korrektur = "OBVIRO_WREI";
                }
                else if (DALSAREX_SDFName_Korrektur == "OBVIRO_BEFEST")
                {
                    DALSAREX_SDFName_Korrektur = "OBVIRO_VERSIEGELUNG";
                }

                // CyraRia is given the attribute connection here, while GrafikLoeschen passes the
                // graphic connection.
                SYVELIO.CyraRia cyraRia = new SYVELIO.CyraRia(m_DbOraSachinfo, DALSAREX_SDFName_Korrektur);
                if (!cyraRia.Init())
                {
                    AusStatus = cyraRia.AusStatus;
                    return false;
                }

                if (Regex.IsMatch(GeometryEx.GeometryType, "^Polygon$|^MultiPolygon$", RegexOptions.IgnoreCase))
                {
                    // The writer returns the new element number through ENumAus, and every later
                    // step uses it.
                    if (!cyraRia.MPolygonSchreiben(GeometryEx, m_ThemenInfo.Grafik_Layer, ref ENumAus))
                    {
                        AusStatus = cyraRia.AusStatus;
                        return false;
                    }
                }
                else if (Regex.IsMatch(GeometryEx.GeometryType, "LineString", RegexOptions.IgnoreCase))
                {
                    if (!cyraRia.PolylinieSchreiben(GeometryEx, m_ThemenInfo.Grafik_Layer, ref ENumAus))
                    {
                        AusStatus = cyraRia.AusStatus;
                        return false;
                    }
                }
                else if (Regex.IsMatch(GeometryEx.GeometryType, "Point", RegexOptions.IgnoreCase))
                {
                    // Without a configured block, the fixed name WebUDV_Dummy is passed.
                    string grafik_Block = m_ThemenInfo.Grafik_Block;
                    if (string.IsNullOrEmpty(grafik_Block))
                    {
                        grafik_Block = "WebUDV_Dummy";
                    }

                    if (!cyraRia.SymbolSchreiben(GeometryEx, m_ThemenInfo.Grafik_Layer, grafik_Block, ref ENumAus))
                    {
                        AusStatus = cyraRia.AusStatus;
                        return false;
                    }
                }

                // Deskriptor
                if (!cyraRia.DeskriptorSchreiben(ENumAus, TabInfoTablToEdit.DeskriptorName, Deskriptor))
                {
                    AusStatus = cyraRia.AusStatus;
                    return false;
                }

                DefaultLayer = m_ThemenInfo.Grafik_Layer;
            }
            // Unterthema
            else
            {
                foreach (TabSpaltenInfo SpaltenInfo in TabZeileEin.TabSpaltenListe)
                {
                    if (SpaltenInfo.FeldName == TabInfoTablToEdit.DALSAREX_ENumFeld)
                    {
                        // No new graphic is written for sub-themes. The ENum is taken from the
                        // master row's ENum column and must be an integer, otherwise
                        // Convert.ToInt32 throws.
                        ENumAus = Convert.ToInt32(SpaltenInfo.Wert);
                        break;
                    }
                }

                // The mapping applied here for the master SDF name has two entries, one fewer than
                // the single-theme branch.
                string DALSAREX_SDFName_Korrektur = m_Unterthema.MasterTabInfo.DALSAREX_SDFName;
                if (DALSAREX_SDFName_Korrektur == "LORBEVEL_LWL_MASTERPLAN")
                {
                    DALSAREX_SDFName_Korrektur = "LORBEVEL_LWLMP_PLANUNG";
                }
                else if (DALSAREX_SDFName_Korrektur == "OBVIRO_BEFEST")
                {
                    DALSAREX_SDFName_Korrektur = "OBVIRO_VERSIEGELUNG";
                }

                SYVELIO.CyraRia cyraRia = new SYVELIO.CyraRia(m_DbOraSachinfo, DALSAREX_SDFName_Korrektur);
                if (!cyraRia.Init())
                {
                    AusStatus = cyraRia.AusStatus;
                    return false;
                }

                // für die Unterthemen muss der Mastergrafiklayer herhalten
                if (!cyraRia.LayerNameErmitteln(ENumAus, ref DefaultLayer))
                {
                    AusStatus = cyraRia.AusStatus;
                    return false;
                }
            }

            // ####################### Grafik-Metadaten #################
            TooltipWert = "";
            LayerNeuWert = "";
            ErstanlageBezeichnerWert = "";

            // Reads the record that now carries ENumAus through the edited table's SQL. ENumAus is
            // an int, so the filter is unquoted, for example "ENUM" = 4711.
            SQL = string.Format(@"
SELECT
 *
FROM
(
 {0}
)
WHERE
 #{1}# = {2}
".Replace('#', '"'), TabInfoTablToEdit.SQL, TabInfoTablToEdit.DALSAREX_ENumFeld, ENumAus);

            if (!m_DbOraSachinfo.SQLAbfrage(SQL))
            {
                AusStatus = m_DbOraSachinfo.AusStatus;
                return false;
            }
            // Stays empty when no record carries the ENum; the tooltip lookup below then finds
            // nothing.
            TabZeilenInfo tabZeile = new TabZeilenInfo();
            if (m_DbOraSachinfo.Reader.Read())
            {
                // In sub-theme mode the found row is read as a master row.
                if (m_Unterthema.fgThemaInit)
                {
                    UnterThema_TabZeileMasterLesen(m_DbOraSachinfo.Reader, out tabZeile);
                }
                else
                {
                    TabZeileLesen(m_DbOraSachinfo.Reader, m_TabellenInfo, out tabZeile);
                }

                // Insert in SDF-Datenbank - alle Felder
                if (!m_Unterthema.fgThemaInit)
                {
                    // In a single theme, the record and its element row are inserted into db3.
                    if (!cvUdvDb3Insert(m_TabellenInfo, tabZeile, true))
                    {
                        return false;
                    }
                }
                // bei Unterthema: Datensatz des Masters wird erstmal gelöscht
                // Insert in SDF-Datenbank: Daten für das MasterGrafik-Ref
                else
                {
                    // In a sub-theme, the master's db3 row and element rows are replaced. The
                    // child row is then added without a second element row when
                    // fgUnterthemaInsertEin is set.
                    if (!cvUdvDb3Loeschen(m_Unterthema.MasterTabInfo, tabZeile))
                    {
                        return false;
                    }

                    if (!cvUdvDb3Insert(m_Unterthema.MasterTabInfo, tabZeile, true))
                    {
                        return false;
                    }

                    // Insert in SDF-Datenbank: Daten für die _Unterthema
                    if (fgUnterthemaInsertEin)
                    {
                        if (!cvUdvDb3Insert(m_TabellenInfo, TabZeileToEdit, false))
                        {
                            return false;
                        }
                    }
                }

                m_DbOraSachinfo.Reader.Close();
            }

            // zuvor Grafik aus SDF löschen und neu schreiben
            using (SYVELIO.FdoDienste.FdoDienste FdoDienstGrafik = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider))
            {

                // The SDF path is built as elsewhere, from m_SDFOrdner and the edited table's SDF
                // name.
                string SdfOrdner = string.Format("{0}\\{1}.sdf", m_SDFOrdner, TabInfoTablToEdit.DALSAREX_SDFName);
                if (!File.Exists(SdfOrdner))
                {
                    AusStatus = string.Format("kann {0} nicht finden", SdfOrdner);
                }

                if (!FdoDienstGrafik.VerbindungHerstellen(SdfOrdner, false))
                {
                    AusStatus = FdoDienstGrafik.AusStatus;
                    return false;
                }

                // 0548673002: Überschreiben bei Multi-Polygon kommt es zu diskontinuierliche ENums
                if (!m_Unterthema.fgThemaInit && m_ThemenInfo.Bearbeitung_Grafik)
                {
                    // For a single theme with graphic editing, the existing feature with this ENum
                    // is deleted before the new one is written. Otherwise
                    // ObjekteGruppierungLoeschen runs on the master's feature class.
                    if (!FdoDienstGrafik.ObjektLoeschen(m_TabellenInfo.DALSAREX_FeatureClass, ENumAus, true))
                    {
                        AusStatus = FdoDienstGrafik.AusStatus;
                        return false;
                    }
                }
                else
                {
                    if (!FdoDienstGrafik.ObjekteGruppierungLoeschen(m_Unterthema.MasterTabInfo.DALSAREX_FeatureClass, ENumAus))
                    {
                        AusStatus = FdoDienstGrafik.AusStatus;
                        return false;
                    }
                }

                // FdoProp carries the attributes written with each SDF feature: ENum, Thema,
                // Tooltip, SDFName and DokuVwg.
                FdoProp TabInfoEdit = new FdoProp();
                TabInfoEdit.ENum = ENumAus.ToString();

                if (m_Unterthema.fgThemaInit)
                {
                    TabInfoEdit.Thema = DefaultLayer;
                }
                else
                {
                    TabInfoEdit.Thema = DefaultLayer;
                    // Symbol features get "_SYMBOL" appended, so layer "LEITUNG" becomes
                    // "LEITUNG_SYMBOL".
                    if(m_TabellenInfo.DALSAREX_FeatureClass == "Symbol")
                    {
                        TabInfoEdit.Thema += "_SYMBOL";
                    }
                }

                // wenn bekannt
                if (LayerNeuWert != "")
                {
                    TabInfoEdit.Thema = LayerNeuWert;
                }

                // The tooltip comes from the column matched by DALSAREX_TooltipFeld; carriage
                // returns become line feeds.
                SpaltenWertErmitteln(tabZeile, TabInfoTablToEdit.DALSAREX_TooltipFeld, out TooltipWert);
                if (TooltipWert != "")
                {
                    TabInfoEdit.Tooltip = TooltipWert.Replace("\r", "\n");
                }

                TabInfoEdit.SDFName = TabInfoTablToEdit.DALSAREX_SDFName;

                // DokuVwg
                string BezeichnerWert = "";
                // DokuVwg has the form "[Bezeichner: label]", with the label taken from
                // BezeichnerFeld of TabZeileEin.
                SpaltenWertErmitteln(TabZeileEin, TabInfoTablToEdit.BezeichnerFeld, out BezeichnerWert);
                if (ErstanlageBezeichnerWert != "")
                {
                    BezeichnerWert = ErstanlageBezeichnerWert;
                }
                TabInfoEdit.DokuVwg = string.Format("[{0}: {1}]", TabInfoTablToEdit.Bezeichner, BezeichnerWert);

                // The base geometry is written only for single themes with graphic editing. Its
                // ENum is recorded so a rollback can delete it.
                if (!m_Unterthema.fgThemaInit && m_ThemenInfo.Bearbeitung_Grafik && !string.IsNullOrEmpty(WktEin))
                {
                    if (!FdoDienstGrafik.SchreibeGeometrie(TabInfoTablToEdit.DALSAREX_FeatureClass, WktEin, TabInfoEdit))
                    {
                        AusStatus = FdoDienstGrafik.AusStatus;
                        return false;
                    }

                    m_FdoENumZurücksetzenSet.Add(TabInfoEdit.ENum);
                }

                // ggf: Themen mit mehreren Geometrietypen erzeugen
                // die neuen ENums zurücksetzen lassen
                if (!string.IsNullOrEmpty(WktEin))
                {
                    // Thema und Tooltip modifizieren
                    string GruppenName = "";
                    // Group copies start from the base Thema without "_SYMBOL": "LEITUNG_SYMBOL"
                    // minus its last 7 characters gives "LEITUNG".
                    string Thema = TabInfoEdit.Thema;
                    if (m_TabellenInfo.DALSAREX_FeatureClass == "Symbol" && Regex.IsMatch(Thema, "_SYMBOL$", RegexOptions.IgnoreCase))
                    {
                        Thema = Thema.Substring(0, Thema.Length - 7);
                    }
                    string Tooltip = TabInfoEdit.Tooltip;

                    // Gruppieren-Datensätze besorgen
                    {
                        // Grouping rules are selected by Sparte, which is the SDF name without the
                        // customer-code prefix; with code "K1", "K1_WASSER" gives "WASSER". Rules
                        // whose SQL is NULL are ignored.
                        SQL = string.Format(@"
	SELECT 
	    [Name]
		,[LayerMuster]
		,[Themen_Präfix]
		,[SQL]
		,[LayerNeu]
	
	FROM [T_DALSAREX_Gruppierung]
	WHERE
	 SPARTE = '{0}'
	 AND `SQL` IS NOT NULL
	", TabInfoTablToEdit.DALSAREX_SDFName.Replace(m_KundenKennung + "_", ""));

                        if (!m_DbParameter.SQLAbfrage(SQL))
                        {
                            AusStatus = m_DbParameter.AusStatus;
                            return false;
                        }
                    }

                    // Counts the group copies written. It increases only for non-empty group
                    // names, giving ENums n.1, n.2 and so on.
                    int i = 0;
                    while (m_DbParameter.Reader.Read())
                    {
                        string Themen_Präfix = m_DbParameter.Reader["Themen_Präfix"].ToString().ToUpper();
                        LayerNeuWert = m_DbParameter.Reader["LayerNeu"].ToString().ToUpper();
                        SQL = m_DbParameter.Reader["SQL"].ToString();
                        // Each rule's SQL is narrowed to the current element, as in "SELECT * FROM
                        // ( rule ) WHERE ENum = 4711", and must return the columns Tooltip and
                        // GruppenName.
                        SQL = string.Format(@"SELECT * FROM ( {0} ) WHERE ENum = {1}", SQL, ENumAus);

                        // *** Zugriff auf SYVELIO ***
                        if (!m_DbOraGrafik.SQLAbfrage(SQL))
                        {
                            AusStatus = m_DbOraGrafik.AusStatus;
                            return false;
                        }

                        if (m_DbOraGrafik.Reader.Read())
                        {
                            TooltipWert = m_DbOraGrafik.Reader["Tooltip"].ToString().Trim();
                            GruppenName = m_DbOraGrafik.Reader["GruppenName"].ToString().Trim();
                            m_DbOraGrafik.Reader.Close();

                            // An empty group name means no copy is written for this rule.
                            if (GruppenName == "")
                            {
                                continue;
                            }

                            // Neue ENums für neue Gruppierungsinformationen erzeugen
                            TabInfoEdit.ENum = ENumAus.ToString() + "." + (++i).ToString();

                            // The copy's Thema is LayerNeu + "_" + group if LayerNeu is set, else
                            // Thema + "_" + prefix + "_" + group, else Thema + "_" + group. For
                            // example, Thema "LEITUNG", prefix "ST" and group "nord" give
                            // "LEITUNG_ST_NORD".
                            if (LayerNeuWert != "")
                            {
                                TabInfoEdit.Thema = LayerNeuWert + "_" + GruppenName.ToUpper();
                            }
                            else if (Themen_Präfix != "")
                            {
                                TabInfoEdit.Thema = Thema + "_" + Themen_Präfix + "_" + GruppenName.ToUpper();
                            }
                            else
                            {
                                TabInfoEdit.Thema = Thema + "_" + GruppenName.ToUpper();
                            }

                            // The rule's tooltip, or else the base tooltip, gets "\n\nGruppenname:
                            // <group>" appended.
                            if (TooltipWert != "")
                            {
                                TabInfoEdit.Tooltip = TooltipWert + "\n\nGruppenname: " + GruppenName;
                            }
                            else
                            {
                                TabInfoEdit.Tooltip = Tooltip + "\n\nGruppenname: " + GruppenName;
                            }

                            // Grafik speichern
                            if (!FdoDienstGrafik.SchreibeGeometrie(TabInfoTablToEdit.DALSAREX_FeatureClass, WktEin, TabInfoEdit))
                            {
                                AusStatus = FdoDienstGrafik.AusStatus;
                                return false;
                            }

                            // Only copies written in single-theme mode are recorded for rollback;
                            // copies written in sub-theme mode are not added to the set.
                            if (!m_Unterthema.fgThemaInit)
                            {
                                m_FdoENumZurücksetzenSet.Add(TabInfoEdit.ENum);
                            }
                        }
                    }

                    // Closes the Parameter.mdb reader after all rules have been processed.
                    m_DbParameter.Reader.Close();
                }
            }

            return true;
        }

        // Grafik löschen
        public bool GrafikLoeschen(string ThemaEin, TabZeilenInfo TabZeileEin)
        {
            // WebUDVThema initialisieren
            if (!InitWebThema(ThemaEin))
            {
                return false;
            }

            // ####################### Pflichtfelder prüfen ######################################
            // DalsaRex_SDFName
            if (m_TabellenInfo.DALSAREX_SDFName == "")
            {
                AusStatus = string.Format("Tabelle: {0} - SDFName nicht definiert", m_ThemenInfo.UdvTabId);
                return false;
            }

            // ENumFeld
            if (m_TabellenInfo.DALSAREX_ENumFeld == "")
            {
                AusStatus = string.Format("Tabelle: {0} - ENumFeld nicht definiert", m_TabellenInfo.DALSAREX_ENumFeld);
                return false;
            }

            // ENum
            if (TabZeileEin.ENumWert == "")
            {
                AusStatus = string.Format("kann ENum nicht ermitteln");
                return false;
            }

            // Removes a record's graphic from three places in order: the element via CyraRia on
            // the graphic connection, the db3 record with its element rows, and the SDF feature.
            // The ENum must be an integer; a value such as "12.1" makes Convert.ToInt32 throw.
            int ENum = Convert.ToInt32(TabZeileEin.ENumWert);

            // aus Oracle löschen
            string DALSAREX_SDFName_Korrektur = m_TabellenInfo.DALSAREX_SDFName;
            // Applies the same SDF name mapping as the single-theme branch of GrafikNeu.
            if (DALSAREX_SDFName_Korrektur == "LORBEVEL_LWL_MASTERPLAN")
            {
                DALSAREX_SDFName_Korrektur = "LORBEVEL_LWLMP_PLANUNG";
            }
            else if (DALSAREX_SDFName_Korrektur == "OBVIRO_WERKREINIGUNG")
            {
                DALSAREX_SDFName_Korrektur = "OBVIRO_WREI";
            }
            else if (DALSAREX_SDFName_Korrektur == "OBVIRO_BEFEST")
            {
                DALSAREX_SDFName_Korrektur = "OBVIRO_VERSIEGELUNG";
            }

            SYVELIO.CyraRia cyraRia = new SYVELIO.CyraRia(m_DbOraGrafik, DALSAREX_SDFName_Korrektur);
            if (!cyraRia.Init())
            {
                AusStatus = cyraRia.AusStatus;
                return false;
            }

            if (!cyraRia.ElementLoeschen(ENum))
            {
                AusStatus = cyraRia.AusStatus;
                return false;
            }

            // aus den UDV-LokalDB löschen
            if (!cvUdvDb3Loeschen(m_TabellenInfo, TabZeileEin))
            {
                return false;
            }

            // aus SDF-Datenbank löschen
            using (SYVELIO.FdoDienste.FdoDienste FdoDienstGrafik = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider))
            {
                string SdfOrdner = string.Format("{0}\\{1}.sdf", m_SDFOrdner, m_TabellenInfo.DALSAREX_SDFName);
                if (!File.Exists(SdfOrdner))
                {
                    AusStatus = string.Format("kann {0} nicht finden", SdfOrdner);
                }

                if (!FdoDienstGrafik.VerbindungHerstellen(SdfOrdner, false))
                {
                    AusStatus = FdoDienstGrafik.AusStatus;
                    return false;
                }

                // Removes the feature with this ENum from the table's feature class.
                if (!FdoDienstGrafik.ObjektLoeschen(m_TabellenInfo.DALSAREX_FeatureClass, ENum, true))
                {
                    AusStatus = FdoDienstGrafik.AusStatus;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Combines polygon WKTs into one geometry. The parts are sorted by area and processed from
        /// largest to smallest: a part lying within the result so far is cut out as a hole, and any
        /// other part is added by union.
        /// </summary>
        static public bool MultipolygonErzeugen(List<string> WktListeEin, out string WktAus)
        {
            WktAus = string.Empty;
            // An empty list fails, and a single WKT is returned unchanged without being parsed or
            // checked.
            if (WktListeEin.Count == 0) return false;
            if (WktListeEin.Count == 1) { WktAus = WktListeEin[0]; return true; }

            WKTReader wktReader = new WKTReader();

            // SortedDictionary orders the parts by ascending area, so the last entry is the
            // largest.
            var areaGeometryMap = new SortedDictionary<double, IGeometry>();
            foreach (var wkt in WktListeEin)
            {
                var geometryTmp = wktReader.Read(wkt);
                if (geometryTmp == null || !geometryTmp.IsValid) return false;
                // Any unreadable or invalid part makes the method return false.
                areaGeometryMap.Add(geometryTmp.Area, geometryTmp);
            }

            // 0595170000
            // von groß nach klein: liegt die nächstkleinere Fläche innerhalb, wird sie herausgeschnitten,
            // sonst wird sie hinzugefügt

            IGeometry unionWktTmp = areaGeometryMap.ElementAt(areaGeometryMap.Count - 1).Value;
            // Example: areas 100 (outer square), 9 (separate square) and 4 (inside the outer
            // square). The method starts with 100; 9 is not within, so it is united; 4 is within,
            // so it is subtracted, leaving a MultiPolygon whose first polygon has one hole.
            for (int i = areaGeometryMap.Count - 2; i >= 0; i--)
            {
                IGeometry wktTmp = areaGeometryMap.ElementAt(i).Value;

                if (wktTmp.Within(unionWktTmp))
                {
                    unionWktTmp = unionWktTmp.Difference(wktTmp);
                }
                else
                {
                    unionWktTmp = unionWktTmp.Union(wktTmp);
                }
            }

            // The final geometry must be valid; otherwise the method returns false with an empty
            // WktAus.
            if (unionWktTmp == null || !unionWktTmp.IsValid) return false;

            // *** Strings zusammenbauen ***
            WKTWriter wktWriter = new WKTWriter();
            // WKTWriter writes the result as WKT text, such as a MULTIPOLYGON for separate parts.
            WktAus = wktWriter.Write(unionWktTmp);
            return true;
        }

        /// <summary>
        /// Splits a Polygon or MultiPolygon WKT into single polygons without holes: each exterior
        /// ring becomes one polygon and each hole ring becomes another. For example, one polygon
        /// with one hole yields two WKTs, the shell first and then the hole. Other geometry types
        /// and unreadable input return false.
        /// </summary>
        static public bool MultipolygonAufloesen(string WktEin, out List<string> WktListeAus)
        {
            WktListeAus = new List<string>();

            WKTReader wktReader = new WKTReader();
            IGeometry wkt = wktReader.Read(WktEin);
            if (wkt == null) return false;

            List<IGeometry> polygeometryListe = new List<IGeometry>();

            // ein einzelnes 
            if (wkt.GeometryType == "Polygon")
            {
                // GeometryType is compared case-sensitively with "Polygon" and "MultiPolygon".
                polygeometryListe.Add(wkt);
            }
            // oder ein MultiPolygon
            else if (wkt.GeometryType == "MultiPolygon")
            {
                // The cast checks the MultiPolygon type before its member polygons are enumerated.
                IMultiPolygon mPs = wkt as IMultiPolygon;
                if(mPs == null )
                {
                    return false;
                }

                foreach (var item in mPs.Geometries)
                {
                    polygeometryListe.Add(item);
                }
            }
            // alle anderen Typen nicht
            else
            {
                return false;
            }

            // *** Strings zusammenbauen ***
            WKTWriter wktWriter = new WKTWriter();

            // The default factory from NtsGeometryServices.Instance builds the new polygons.
            IGeometryFactory factory = NtsGeometryServices.Instance.CreateGeometryFactory();

            foreach (var plyTmp in polygeometryListe)
            {
                var polygon = plyTmp as IPolygon;
                var polyRing = polygon.ExteriorRing;

                // Only the shell coordinates are used, so the polygon written here has no holes.
                IPolygon myPolygonWithoutHoles = factory.CreatePolygon(polyRing.Coordinates);
                string WktAus = wktWriter.Write(myPolygonWithoutHoles);
                WktListeAus.Add(WktAus);

                foreach (var hole in polygon.Holes)
                {
                    // wenn Grafikelement der Master ist, müssen die Holes auch angezeigt werden!
                    IPolygon myPolygonWithHoles = factory.CreatePolygon(hole.Coordinates);

                    // The hole is emitted as its own filled polygon, right after its shell.
                    WktAus = wktWriter.Write(myPolygonWithHoles);
                    WktListeAus.Add(WktAus);
                }
            }

            return true;
        }

        // Preparing Of Case "SAVE"
        public void TransaktionFestschreiben()
        {
            // Commits the attribute, graphic and db3 transactions, in that order.
            m_DbOraSachinfo.TransaktionBeenden();
            m_DbOraGrafik.TransaktionBeenden();
            m_DbUdvSQLite.TransaktionBeenden();

            // With this flag set, Dispose skips TransaktionZurücksetzen, and that method would
            // also return without touching anything.
            m_fgTranskationFestgeschrieben = true;
        }

        /// <summary>
        /// Undoes the session by rolling back the three transactions and then deleting the SDF
        /// features recorded in m_FdoENumZurücksetzenSet, which are written outside those
        /// transactions. Does nothing when no theme was initialized or after a commit.
        /// </summary>
        private bool TransaktionZurücksetzen()
        {
            // TabInfoInit
            if (!m_fgThemaInit)
            {
                return true;
            }

            // Transaktionen nicht beenden
            if (m_fgTranskationFestgeschrieben)
            {
                return true;
            }

            // ####################### Transaktionen beenden, wenn Daten nicht gespeichert werden sollen #############
            m_DbOraSachinfo.TransaktionAbbrechen();
            // The database rollbacks run before the SDF cleanup, so a failing SDF step does not
            // leave the transactions open.
            m_DbOraGrafik.TransaktionAbbrechen();
            m_DbUdvSQLite.TransaktionAbbrechen();

            // ####################### neu geschriebene Geoobjekte wieder entfernen ##################################
            // ab 20102015: Szenario mittels FDO-Delete-Anweisungen (ist möglich, weil wieder die Geometrie verwaltet wird)
            if (m_FdoENumZurücksetzenSet.Count > 0)
            {
                // *** FdoDienst verbinden ***
                using (SYVELIO.FdoDienste.FdoDienste FdoDienstGrafik = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider))
                {
                    // The features are deleted from the SDF file and feature class of the current
                    // table.
                    string SdfOrdner = string.Format("{0}\\{1}.sdf", m_SDFOrdner, m_TabellenInfo.DALSAREX_SDFName);
                    if (!FdoDienstGrafik.VerbindungHerstellen(SdfOrdner, false))
                    {
                        AusStatus = FdoDienstGrafik.AusStatus;
                        return false;
                    }

                    // ENum-Liste
                    StringBuilder SbInENumsListe = new StringBuilder();
                    // Builds a filter like ENUM IN ('4711', '4711.1'), quoting every ENum as a
                    // string, including dotted group copies.
                    SbInENumsListe.Append("ENUM IN (\n");
                    bool fgErsterWert = true;
                    foreach (var ENum1 in m_FdoENumZurücksetzenSet)
                    {
                        if (!fgErsterWert)
                        {
                            SbInENumsListe.Append(",\n");
                        }
                        fgErsterWert = false;
                        SbInENumsListe.AppendLine("'" + ENum1 + "'");
                    }
                    SbInENumsListe.Append(")");

                    try
                    {
                        IDelete FdoCmd = (IDelete)FdoDienstGrafik.m_Connection.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Delete);
                        String FeatureClassName = "CyraRia:" + m_TabellenInfo.DALSAREX_FeatureClass;

                        FdoCmd.SetFeatureClassName(FeatureClassName);

                        // A single delete command removes all recorded features. An exception sets
                        // AusStatus and returns false.
                        FdoCmd.SetFilter(SbInENumsListe.ToString());
                        FdoCmd.Execute();
                    }
                    catch (Exception FdoEx)
                    {
                        AusStatus = FdoEx.Message + "\n" + FdoEx.StackTrace;
                        return false;
                    }
                }
            }

            return true;
        }

        // plathalter für UDVwebThema und für T_AllgemeinPara
        private string PlatzhalterErsetzen(string SQLEin)
        {
            // Replaces placeholders in SQL_Neu queries. ^Anmeldename gets the raw login name.
            // ^Anwender, with optional surrounding quotes, gets the quoted text from
            // AlsTextFuerSql, or NULL when that text is empty. ^Datum gets today's short date. The
            // \b keeps longer names such as ^AnwenderNr from matching; for example, "SELECT
            // '^Anwender' AS X" with an empty user becomes "SELECT NULL AS X".
            var SQL = Regex.Replace(
                Regex.Replace(
                    Regex.Replace(SQLEin, @"\^Anmeldename\b", m_UmgebungInfo.AnmeldeName),
                    @"'?\^Anwender\b'?",
                    string.IsNullOrEmpty(m_UmgebungInfo.Anwender.AlsTextFuerSql()) ? "NULL" : string.Format("'{0}'", m_UmgebungInfo.Anwender.AlsTextFuerSql())),
                @"\^Datum\b", DateTime.Now.ToShortDateString());

            return SQL;
        }

        /***********************************************
        * WebUDV - Teil
        ***********************************************/

        /***********************************************
        * Unterhemen
        ************************************************/

        // UnterthemenInfo ermitteln
        private bool UnterthemenInfoErmitteln(string UnterthemaEin)
        {
            // Cached: once m_Unterthema.ThemenInfo is set, the query is not repeated.
            if (m_Unterthema.ThemenInfo != null)
            {
                return true;
            }

            // Udv.mdb, Parameter.mdb initialisieren
            if (!InitUdv())
            {
                return false;
            }

            // The sub-theme's master table comes from the MutterId column of the child's
            // T_Sachdaten_Tabellen row.
            string SQL = string.Format(@"
SELECT 
 ot.[Name],
 
 ot.[UDV_Tabelle],
 st.MutterId as [UDV_Tabelle_Master],
 st.Titel,
 st.[Datenquelle],
 
 ot.AKS_Sicht,

 ot.[Bemerkungen]
 
FROM
 [T_WebUDV_Themen_Untergeordnet] ot
  LEFT JOIN T_Sachdaten_Tabellen st
   ON st.Id=ot.UDV_Tabelle
  
WHERE
 ot.Name = '{0}'

        ", SqlWertMaskieren(UnterthemaEin));

            if (!m_DbUdvPara.SQLAbfrage(SQL))
            {
                AusStatus = m_DbUdvPara.AusStatus;
                return false;
            }

            var DbReader = m_DbUdvPara.Reader;
            if (DbReader.Read())
            {
                UnterthemenInfo unterthemaInfo = new UnterthemenInfo();
                unterthemaInfo.UdvTabId = DbReader["UDV_Tabelle"].ToString().Trim();
                unterthemaInfo.UdvTabId_Master = DbReader["Udv_Tabelle_Master"].ToString().Trim();
                unterthemaInfo.AKS_Sicht = DbReader["AKS_Sicht"].ToString().Trim();

                // Only the table Ids and AKS_Sicht are filled; name and data source stay null.
                m_Unterthema.ThemenInfo = unterthemaInfo;
                DbReader.Close();
            }

            return true;
        }

        // Unterthema initialisieren
        private bool InitWebUnterthema(string UnterthemaEin)
        {
            // Initializes sub-theme mode in this order: sub-theme row, child table into
            // m_TabellenInfo, master table into m_Unterthema.MasterTabInfo, attribute connection
            // from the child's data source, graphic connection from the master's SDF name plus
            // ".NET", field lists of both tables, and the child's physical columns. Only full
            // success sets fgThemaInit.
            if (m_Unterthema.fgThemaInit)
            {
                return true;
            }

            // Udv.mdb, Parameter.mdb initialisieren
            if (!InitUdv())
            {
                return false;
            }

            // UnterthemenInfo ermitteln
            if (!UnterthemenInfoErmitteln(UnterthemaEin))
            {
                return false;
            }

            // Both TabellenInfo objects are replaced here, so their FeldInfoListe and FeldInfoMap
            // are refilled below.
            if (!TabellenInfoErmitteln(m_Unterthema.ThemenInfo.UdvTabId, out m_TabellenInfo))
            {
                return false;
            }

            if (!TabellenInfoErmitteln(m_Unterthema.ThemenInfo.UdvTabId_Master,
                out m_Unterthema.MasterTabInfo))
            {
                return false;
            }

            // Oracle-Sachinfo verbinden
            if (!OraSachinfoVerbinden(m_TabellenInfo.Datenquelle))
            {
                AusStatus = string.Format("kann Datenquelle: {0} nicht verbinden", m_TabellenInfo.Datenquelle);
                return false;
            }

            // Oracle-Grafik verbinden
            if (!OraGrafikVerbinden(m_Unterthema.MasterTabInfo.DALSAREX_SDFName + ".NET"))
            {
                AusStatus = string.Format("kann Datenquelle: {0} nicht verbinden", m_Unterthema.MasterTabInfo.Datenquelle);
                return false;
            }

            // Info über die Felder der Tabelle
            if (!FeldInfoAusgeben(m_Unterthema.ThemenInfo.UdvTabId, out m_TabellenInfo.FeldInfoListe))
            {
                return false;
            }
            foreach (FeldInfo feldInfo in m_TabellenInfo.FeldInfoListe)
            {
                m_TabellenInfo.FeldInfoMap[feldInfo.FeldName] = feldInfo;
            }

            // Info über die Felder des Master-Tabelle
            if (!FeldInfoAusgeben(m_Unterthema.MasterTabInfo.Id, out m_Unterthema.MasterTabInfo.FeldInfoListe))
            {
                return false;
            }

            foreach (FeldInfo feldInfo2 in m_Unterthema.MasterTabInfo.FeldInfoListe)
            {
                m_Unterthema.MasterTabInfo.FeldInfoMap[feldInfo2.FeldName] = feldInfo2;
            }

            // Oracle-Tabellenmetadaten ausgeben
            List<DBFeldInfo> DbFelderListe = m_DbOraSachinfo.Felder(m_TabellenInfo.Tabelle);
            foreach (DBFeldInfo feldInfo in DbFelderListe)
            {
                m_DbFelderMap[feldInfo.Name] = feldInfo;
            }

            // From here on DatenAusgeben, DatensatzAktualisieren, DatensatzNeuErstellen,
            // DatensatzLoeschen and GrafikNeu take their sub-theme paths.
            m_Unterthema.fgThemaInit = true;
            return true;
        }

        // Zeile eines Tabelleninhalts als TabZeileInfo der Unterhemenmaster zurückgeben
        private bool UnterThema_TabZeileMasterLesen(DbDataReader ReaderEin, out TabZeilenInfo TabZeileAus)
        {
            // Master-row version of TabZeileLesen: the same steps over m_Unterthema.MasterTabInfo,
            // without coordinates and subtitle.
            TabZeileAus = new TabZeilenInfo();

            var TabInfoEin = m_Unterthema.MasterTabInfo;
            TabZeileAus.BezeichnerName = TabInfoEin.Bezeichner;

            // Tabellenspalten aller angezeigten Felder mit Metadaten
            DbDataReader DbReader = ReaderEin;
            foreach (FeldInfo feldInfo in m_Unterthema.MasterTabInfo.FeldInfoListe)
            {
                // Wert ermitteln
                TabSpaltenInfo TabSpalteInfo = new TabSpaltenInfo();
                TabSpalteInfo.FeldName = feldInfo.FeldName;
                TabSpalteInfo.Wert = DbReader[feldInfo.FeldName].ToString().Trim();

                // Wert formatieren
                // Zahlenkomma zu Dezimalpunkt
                if (feldInfo.FeldTyp == "Decimal" || feldInfo.FeldTyp == "Double")
                {
                    TabSpalteInfo.Wert = TabSpalteInfo.Wert.Replace(",", ".");
                }
                // Datum keine Uhrzeit
                else if (feldInfo.FeldTyp == "DateTime")
                {
                    if (TabSpalteInfo.Wert.Length >= 10)
                    {
                        TabSpalteInfo.Wert = TabSpalteInfo.Wert.Substring(0, 10);
                    }
                }
                // Boolean
                else if (feldInfo.FeldTyp == "Boolean")
                {
                    switch (TabSpalteInfo.Wert)
                    {
                        case "0":
                            TabSpalteInfo.Wert = "Nein";
                            break;
                        case "1":
                            TabSpalteInfo.Wert = "Ja";
                            break;
                        default:
                            break;
                    }
                }
                else if (feldInfo.ReferenzWertMap.Count > 0)
                {
                    foreach (KeyValuePair<string, string> kvp in feldInfo.ReferenzWertMap)
                    {
                        if (kvp.Value == TabSpalteInfo.Wert)
                        {
                            TabSpalteInfo.Wert = kvp.Key;
                            break;
                        }
                    }
                }

                // Steuerelement Format
                if (TabSpalteInfo.Wert != "" && feldInfo.Format != "")
                {
                    if (feldInfo.FeldTyp == "Decimal" || feldInfo.FeldTyp == "Double")
                    {
                        decimal Zahl;
                        // Format codes have 'N' replaced by 'F', so no group separators appear:
                        // "N2" becomes "F2" and 1234.5 becomes "1234.50".
                        if (decimal.TryParse(TabSpalteInfo.Wert, NumberStyles.Float
                            , new NumberFormatInfo(), out Zahl))
                        {
                            // Komma in Punkt
                            TabSpalteInfo.Wert = Zahl.ToString(feldInfo.Format.Replace('N','F')).Replace(",", ".");
                        }
                    }
                }

                // FeldInfo
                if (TabSpalteInfo.FeldName == TabInfoEin.BezeichnerFeld)
                {
                    TabZeileAus.BezeichnerWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.BezeichnerLangFeld)
                {
                    TabZeileAus.BezeichnerLangWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.BezeichnerPfadFeld)
                {
                    TabZeileAus.BezeichnerPfadWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.SchlüsselFeld)
                {
                    TabZeileAus.SchlüsselWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.DeskriptorFeld)
                {
                    TabZeileAus.DeskriptorWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.DALSAREX_ENumFeld)
                {
                    TabZeileAus.ENumWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == TabInfoEin.DALSAREX_LayernameFeld)
                {
                    TabZeileAus.LayerSollWert = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == "WEBUDV_TITEL")
                {
                    TabZeileAus.WebUDV_Titel = TabSpalteInfo.Wert;
                }

                if (TabSpalteInfo.FeldName == "WEBUDV_KURZINFO")
                {
                    TabZeileAus.WebUDV_Kurzinfo = TabSpalteInfo.Wert;
                }

                TabZeileAus.TabSpaltenListe.Add(TabSpalteInfo);
            }

            // Applies the same label fallback as TabZeileLesen, based on the master's Bezeichner.
            if (string.IsNullOrEmpty(TabZeileAus.BezeichnerPfadWert))
            {
                if (!m_Unterthema.fgThemaInit)
                {
                    TabZeileAus.BezeichnerPfadWert = string.Format("[{0}: {1}]",
                        TabInfoEin.Bezeichner, TabZeileAus.BezeichnerWert);
                }
                else
                {
                    TabZeileAus.BezeichnerPfadWert = string.Format("[{0}: {1}] > [{2}: {3}]",
                        m_Unterthema.MasterTabInfo.Bezeichner, m_Unterthema.MasterBezeichnerWertAktuell,
                        TabInfoEin.Bezeichner, TabZeileAus.BezeichnerWert);
                }
            }

            if (string.IsNullOrEmpty(TabZeileAus.BezeichnerLangWert))
            {
                TabZeileAus.BezeichnerLangWert = TabZeileAus.BezeichnerWert;
            }

            return true;
        }

        // Themenbaum für Client-Webtree ausgeben
        public bool UnterThemenAusgeben(out List< UnterthemenInfo> WebUDVUnterThemenAus)
        {
            // Lists all active sub-themes ordered by name. ThemenNameMaster names the web theme
            // each one belongs to.
            WebUDVUnterThemenAus = new List<UnterthemenInfo>();

            // Udv.mdb, Parameter.mdb initialisieren
            if (!InitUdv())
            {
                return false;
            }

            string SQL = @"
SELECT 
 ot.[Name],
 ot.[WebUDV_Thema],
 
 ot.[UDV_Tabelle],
 st.MutterId as [UDV_Tabelle_Master],
 st.Titel,
 st.[Datenquelle],

 ot.AKS_Sicht
 
FROM
 [T_WebUDV_Themen_Untergeordnet] ot
  LEFT JOIN T_Sachdaten_Tabellen st
   ON st.Id=ot.UDV_Tabelle

WHERE
    ot.aktiv = true

ORDER BY
 ot.Name
        ";

            if (!m_DbUdvPara.SQLAbfrage(SQL))
            {
                AusStatus = m_DbUdvPara.AusStatus;
                return false;
            }

            var DbReader = m_DbUdvPara.Reader;
            while (DbReader.Read())
            {
                UnterthemenInfo themaInfo = new UnterthemenInfo();

                themaInfo.ThemenName = DbReader["Name"].ToString().Trim();
                themaInfo.ThemenNameMaster = DbReader["WebUDV_Thema"].ToString().Trim();
                themaInfo.UdvTabId = DbReader["UDV_Tabelle"].ToString().Trim();
                themaInfo.Datenquelle = DbReader["Datenquelle"].ToString().Trim();

                // The master table Id comes from MutterId of the child table's row.
                themaInfo.UdvTabId_Master = DbReader["UDV_Tabelle_Master"].ToString().Trim();
                themaInfo.AKS_Sicht = DbReader["AKS_Sicht"].ToString().Trim();

                WebUDVUnterThemenAus.Add(themaInfo);
            }

            DbReader.Close();
            return true;
        }

        // Datensatz + Schlüsselwert ausgeben, der über die Grafik gewählt wurde
        public bool Unterthema_Master_Wählen_Grafik(string UnterthemaEin, string MasterSDFNameEin, string MasterENumEin
            )
        {
            // WebUDVUnterThema initialisieren
            if (!InitWebUnterthema(UnterthemaEin))
            {
                return false;
            }

            // ####################### Pflichtprüfungen ######################################
            // Ggf. ist ein nicht passender Masterdatensatz gewählt worden
            var reg2 = Regex.Match(MasterSDFNameEin, m_Unterthema.MasterTabInfo.DALSAREX_SDFName, RegexOptions.IgnoreCase);
            // Selects the master record from a clicked graphic. It checks the SDF name, looks up
            // key and label by ENum in the db3 copy, and reads the master feature's WKT and layer
            // from the SDF into m_Unterthema for later calls. The check uses the master SDF name
            // as a case-insensitive pattern, so it passes when MasterSDFNameEin contains that
            // name.
            if (!reg2.Success)
            {
                AusStatus = string.Format("gewähltes Objekt gehört nicht zum Thema: {0}", m_Unterthema.MasterTabInfo.Titel);
                return false;
            }

            // Zählziffer weg
            string MasterENum;
            // Group copies have ENums like "4711.2"; the part before the dot, "4711", is the
            // element's own ENum.
            if (MasterENumEin.IndexOf('.') != -1)
            {
                MasterENum = MasterENumEin.Substring(0, MasterENumEin.IndexOf("."));
            }
            else
            {
                MasterENum = MasterENumEin;
            }

            // Sqlite-Verbindung verbinden mit UDV.db3
            if (m_DbUdvSQLite.Verbindung.State == ConnectionState.Closed)
            {
                // Opens the db3 database on first use.
                string DbUdvDb3ConnectionString = string.Format("Data Source={0};FailIfMissing=true", m_DbUdvDb3Pfad);
                // Sqlite-Verbindung verbinden mit UDV.db3
                m_DbUdvSQLite.FehlerMeldungAusgeben = false;

                if (!m_DbUdvSQLite.Verbinden(DbUdvDb3ConnectionString))
                {
                    AusStatus = m_DbUdvSQLite.AusStatus;
                    return false;
                }

                m_DbUdvSQLite.FehlerMeldungAusgeben = false;
            }

            // Schlüsselwert, ENum bzw. Bezeichnerwert aus UDV.db3 in $UDVThema_Tabelle ermitteln
            // hier auch Test auf Richtigkeit
            string SQL; string SchlüsselFeldAlias; string EnumFeldAlias; string BezeichnerFeldAlias;
            // Resolves the db3 column names, meaning alias or field name, of the master's key,
            // ENum and label fields from the _UDV copies of the metadata tables.
            SQL = string.Format(@"
SELECT
 coalesce( fs.FeldAlias, fs.FeldName ) as SchlüsselFeldAlias,
 coalesce( fe.FeldAlias, fe.FeldName ) as ENumFeldAlias,
 coalesce( fb.FeldAlias, fb.FeldName ) as BezeichnerFeldAlias
FROM
 [_UDV:T_Sachdaten_Tabellen] t 
  JOIN [_UDV:T_Sachdaten_Felder] fs
   ON fs.TabellenId = t.id
    AND fs.FeldName = t.SchlüsselFeld
    
  JOIN [_UDV:T_Sachdaten_Felder] fe
   ON fe.TabellenId = t.id
    AND fe.FeldName = t.DALSAREX_ENumFeld    

  JOIN [_UDV:T_Sachdaten_Felder] fb
   ON fb.TabellenId = t.id
    AND fb.FeldName = t.BezeichnerFeld  
WHERE   
 t.id = '{0}'
", m_Unterthema.MasterTabInfo.Id);

            if (!m_DbUdvSQLite.SQLAbfrage(SQL))
            {
                AusStatus = m_DbUdvSQLite.AusStatus;
                return false;
            }

            var DbReader = m_DbUdvSQLite.Reader;
            if (DbReader.Read())
            {
                SchlüsselFeldAlias = DbReader[0].ToString();
                EnumFeldAlias = DbReader[1].ToString();
                BezeichnerFeldAlias = DbReader[2].ToString();
                DbReader.Close();
            }
            else
            {
                AusStatus = string.Format("kann SchlüsselFeld von Tabelle '{0}' nicht ermitteln", m_Unterthema.MasterTabInfo.Tabelle);
                return false;
            }

            // Finds the master record by ENum in the db3 table named after the master table Id.
            SQL = string.Format(@"
SELECT 
 [{0}],
 [{1}]
FROM
 [{2}]
WHERE
 [{3}] = '{4}'",
                SchlüsselFeldAlias, BezeichnerFeldAlias,
                m_Unterthema.MasterTabInfo.Id, EnumFeldAlias, SqlWertMaskieren(MasterENum));

            if (!m_DbUdvSQLite.SQLAbfrage(SQL))
            {
                AusStatus = m_DbUdvSQLite.AusStatus;
                return false;
            }

            DbReader = m_DbUdvSQLite.Reader;
            if (DbReader.Read())
            {
                // These values later fill ^MutterId and the "[Master: label] > …" prefix of label
                // paths.
                m_Unterthema.MasterSchlüsselWertAktuell = DbReader[0].ToString();
                m_Unterthema.MasterBezeichnerWertAktuell = DbReader[1].ToString();
                DbReader.Close();
            }
            else
            {
                AusStatus = string.Format("gewähltes Objekt gehört nicht zum Thema: {0}", m_Unterthema.MasterTabInfo.Titel); return false;
            }

            // #################### Geometrie nachlesen für $WKT,
            // FDO-Dienst SDF verbinden
            using (SYVELIO.FdoDienste.FdoDienste FdoDienstGrafik = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider))
            {
                string SdfOrdner = string.Format("{0}\\{1}.sdf", m_SDFOrdner, m_Unterthema.MasterTabInfo.DALSAREX_SDFName);
                if (!File.Exists(SdfOrdner))
                {
                    AusStatus = string.Format("kann {0} nicht finden", SdfOrdner);
                }

                if (!FdoDienstGrafik.VerbindungHerstellen(SdfOrdner, false))
                {
                    AusStatus = FdoDienstGrafik.AusStatus;
                    return false;
                }

                FgfGeometryFactory gf = new FgfGeometryFactory();

                ISelect FdoCmd = (ISelect)FdoDienstGrafik.m_Connection.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);
                var SchemaName = FdoDienstGrafik.GibSchemaName();
                // The feature class name uses the SDF's own schema name from GibSchemaName,
                // followed by the master feature class.
                string FeatureClassName = string.Format("{0}:{1}", SchemaName, m_Unterthema.MasterTabInfo.DALSAREX_FeatureClass);

                FdoCmd.SetFeatureClassName(FeatureClassName);
                FdoCmd.SetFilter(string.Format("ENum = '{0}'", SqlWertMaskieren(MasterENum)));
                IFeatureReader FeaturenListe = FdoCmd.Execute();
                if (FeaturenListe != null)
                {
                    while (FeaturenListe.ReadNext())
                    {
                        byte[] geomByte = FeaturenListe.GetGeometry("Geometrie");
                        OSGeo.FDO.Geometry.IGeometry geom = gf.CreateGeometryFromFgf(geomByte);
                        // Only the first matching feature is used, and its Thema becomes the
                        // master layer.
                        m_Unterthema.MasterWKT = geom.Text;

                        // bester DALSAREX-Layerwert verfügbar
                        m_Unterthema.MasterLayer = FeaturenListe.GetString("Thema");
                        break;
                    }

                    FeaturenListe.Close();
                    FeaturenListe.Dispose();
                }

                // If no geometry is found, the selection fails.
                if (string.IsNullOrEmpty(m_Unterthema.MasterWKT))
                {
                    AusStatus = "kann Geometrie nicht aus SDF ermitteln";
                    return false;
                }
            }
            return true;
        }

        // Key und Wert im Bearbeitungsdatensatz einstellen
        public bool Unterthema_Master_Wählen_TabZeile(string UnterthemaEin, TabZeilenInfo TabZeileMasterEin)
        {
            // WebUDVUnterThema initialisieren
            if (!InitWebUnterthema(UnterthemaEin))
            {
                return false;
            }

            // ####################### Pflichtprüfungen ######################################
            // Wenn gar kein Schlüsselwert gefunden wird
            if (string.IsNullOrEmpty(TabZeileMasterEin.SchlüsselWert))
            {
                AusStatus = string.Format("kann Schlüsselwert des Masters nicht ermitteln");
                return false;
            }

            // Wenn kein ENum gefunden wird bei Polygon zwingend, weil Geometrie gehalen werden soll
            if (string.IsNullOrEmpty(TabZeileMasterEin.ENumWert))
            {
                AusStatus = string.Format("kann ENum des Masters nicht ermitteln");
                return false;
            }

            // Selects the master from a table row the client already holds; the row must carry
            // both key and ENum. The key is stored, and the master WKT is built from the
            // coordinates for Symbol tables or read from the SDF as in
            // Unterthema_Master_Wählen_Grafik.
            m_Unterthema.MasterSchlüsselWertAktuell = TabZeileMasterEin.SchlüsselWert;

            // beim MasterSymbol den Punkt selbst generieren
            if (m_Unterthema.MasterTabInfo.DALSAREX_FeatureClass == "Symbol"
                && !string.IsNullOrEmpty(TabZeileMasterEin.RechtsWert)
                && !string.IsNullOrEmpty(TabZeileMasterEin.HochWert))
            {
                // Example: RechtsWert "3500000.5" and HochWert "5800000" give "POINT( 3500000.5
                // 5800000 )".
                m_Unterthema.MasterWKT = string.Format("POINT( {0} {1} )", TabZeileMasterEin.RechtsWert,
                    TabZeileMasterEin.HochWert);
            }
            else
            {
                // #################### Geometrie nachlesen für $WKT,
                // FDO-Dienst SDF verbinden
                using (SYVELIO.FdoDienste.FdoDienste FdoDienstGrafik = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider))
                {
                    string SdfOrdner = string.Format("{0}\\{1}.sdf", m_SDFOrdner, m_Unterthema.MasterTabInfo.DALSAREX_SDFName);

                    if (!File.Exists(SdfOrdner))
                    {
                        AusStatus = string.Format("kann {0} nicht finden", SdfOrdner);
                    }

                    if (!FdoDienstGrafik.VerbindungHerstellen(SdfOrdner, false))
                    {
                        AusStatus = FdoDienstGrafik.AusStatus;
                        return false;
                    }

                    FgfGeometryFactory gf = new FgfGeometryFactory();

                    ISelect FdoCmd = (ISelect)FdoDienstGrafik.m_Connection.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);
                    var SchemaName = FdoDienstGrafik.GibSchemaName();
                    string FeatureClassName = string.Format("{0}:{1}", SchemaName, m_Unterthema.MasterTabInfo.DALSAREX_FeatureClass);

                    FdoCmd.SetFeatureClassName(FeatureClassName);
                    // The ENum filter is quoted and escaped, as in ENum = '4711'.
                    FdoCmd.SetFilter(string.Format("ENum = '{0}'", SqlWertMaskieren(TabZeileMasterEin.ENumWert)));
                    IFeatureReader FeaturenListe = FdoCmd.Execute();
                    if (FeaturenListe != null)
                    {
                        while (FeaturenListe.ReadNext())
                        {
                            byte[] geomByte = FeaturenListe.GetGeometry("Geometrie");
                            OSGeo.FDO.Geometry.IGeometry geom = gf.CreateGeometryFromFgf(geomByte);
                            m_Unterthema.MasterWKT = geom.Text;

                            // bester DALSAREX-Layerwert verfügbar
                            m_Unterthema.MasterLayer = FeaturenListe.GetString("Thema");
                            break;
                        }

                        FeaturenListe.Close();
                        FeaturenListe.Dispose();
                    }
                }
            }

            // Applies to both branches: without a WKT the selection fails.
            if (string.IsNullOrEmpty(m_Unterthema.MasterWKT))
            {
                AusStatus = "kann Geometrie nicht aus SDF ermitteln";
                return false;
            }

            return true;
        }

        // DatenInfo (Tabelle mit Felder, die Daten) ausgeben
        public bool Unterthema_DatenAusgeben(string UnterthemaEin, out DatenInfo DatenInfoAus)
        {
            DatenInfoAus = new DatenInfo();

            // WebUDVThema initialisieren
            if (!InitWebUnterthema(UnterthemaEin))
            {
                return false;
            }

            // TabelleInfo für Client mitliefern
            DatenInfoAus.TabInfo = m_TabellenInfo;

            // Sachdaten aus Oracle lesen
            string SQL = m_TabellenInfo.SQL.Replace("^MutterIdKlausel", m_TabellenInfo.SQL_MutterIdKlausel)
                .Replace("^MutterId", "'" + SqlWertMaskieren(m_Unterthema.MasterSchlüsselWertAktuell) + "'");

            // The placeholders are replaced longest first: ^MutterIdKlausel becomes
            // SQL_MutterIdKlausel, then ^MutterId becomes the quoted master key. For example, "…
            // WHERE 1=1 ^MutterIdKlausel" with clause "AND MID = ^MutterId" and key 17 gives "…
            // WHERE 1=1 AND MID = '17'". Replacing ^MutterId first would turn the clause
            // placeholder into '17'Klausel.
            if (!m_DbOraSachinfo.SQLAbfrage(SQL))
            {
                AusStatus = m_DbOraSachinfo.AusStatus;
                return false;
            }

            var DbReader = m_DbOraSachinfo.Reader;
            while (DbReader.Read())
            {
                TabZeilenInfo TabZeileInfo;
                // Unlike DatenAusgeben, rows without an ENum are kept.
                TabZeileLesen(DbReader,m_TabellenInfo, out TabZeileInfo);
                DatenInfoAus.DatenTabelle.Add(TabZeileInfo);
            }

            DbReader.Close();

            // Only visible fields are passed to the client, while the rows keep every field.
            foreach (FeldInfo feldInfo in m_TabellenInfo.FeldInfoListe)
            {
                if (feldInfo.sichtbar)
                {
                    DatenInfoAus.FeldMetadatenListe.Add(feldInfo);
                }
            }

            return true;
        }
    }
}
