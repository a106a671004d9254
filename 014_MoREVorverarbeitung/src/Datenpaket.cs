/*
 * Holds the state for importing and preprocessing one dataset, identified by its name
 * (Bezeichner), together with the PostgreSQL connection it runs on. The constructor stores the
 * name and connection and starts the HTML report frame. imp_from_pg_Parameter then reads the
 * dataset's row from vorverarbeitung.t_para_importdaten and fills the data directory, log file,
 * geographic area, SRID, import file and data variable name. GeoTabelleLeerAnlegen_VERALTET
 * creates an empty numbered PostGIS table from that state. Close fills in and writes the HTML
 * report, writes the text log and closes the connection, so it has to come last.
 */
using Microsoft.SqlServer.Types;
using Npgsql;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static MoRE.Vorverarbeitung.VV;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// Startet den Import/Vorverarbeitung eines Datensatzes.
    /// </summary>
    public class Datenpaket
    {
        /// <summary>
        /// Shared by every query of this object; Close closes it, so nothing may use this
        /// connection through this object afterwards.
        /// </summary>
        SYVELIO.Datenbankfunktionen.postgres _dbpg = null;
        SYVELIO.Datenbankfunktionen.mdb _mdb = null;

        int _srid;
        string _geometrietyp;

        /// <summary>
        /// Counter for tables created for this dataset. It starts at 1 and is incremented before
        /// use, so the first table gets number 2.
        /// </summary>
        int _nummerimstapel;
        string _id_guid = null;
        string _id_upper = null;

        FileInfo _importdatei = null;
        string _datenverzeichnis = null;

        GeogrBereichWGS84 _geobereich;

        string _bezeichner = "";
        string _spatialref_proj4 = "";
        SYVELIO.Protokollierung _prot = new SYVELIO.Protokollierung();
        HtmlProtokollierung _htmlprot = new HtmlProtokollierung();

        /// <summary>
        /// Der Variablenname, um auf die Daten zuzugreifen.
        /// </summary>
        string _datenvariablenname = "";

        /// <summary>
        /// Die Metadaten als Liste.
        /// </summary>
        List<Allgemein.tag> _metadaten = new List<Allgemein.tag>();

        /// <summary>
        /// Ist ein Dictionary, da mehrere Formate unterstützt werden sollen.
        /// </summary>
        Dictionary<string, Allgemein.Tabelle_oder_Datei> _datenformate = new Dictionary<string, Allgemein.Tabelle_oder_Datei>();


        internal Datenpaket(string bezeichner, SYVELIO.Datenbankfunktionen.postgres PostgresVerbindung)
        {
            _bezeichner = bezeichner;
            _dbpg = PostgresVerbindung;
  
            // The frame contains HtmlProtokollierung.Platzhalter, which Close later replaces with
            // everything collected in BodyElemente.
            _htmlprot.Body = HtmlProtokollierung.Rahmen(bezeichner + " > Attribute");

            _nummerimstapel = 1;
        }

        public string Datenverzeichnis { get => _datenverzeichnis; set => _datenverzeichnis = value; }
        public string Bezeichner { get => _bezeichner; set => _bezeichner = value; }
        public string SpatialRef_Proj4 { get => _spatialref_proj4; set => _spatialref_proj4 = value; }
        public string Id_Upper { get => _id_upper; set => _id_upper = value; }
        public string Id_Guid { get => _id_guid; set => _id_guid = value; }
        public int Index { get; set; }
        public SYVELIO.Datenbankfunktionen.postgres Dbpg { get => _dbpg; set => _dbpg = value; }
        public SYVELIO.Datenbankfunktionen.mdb MDB { get => _mdb; set => _mdb = value; }
        public SYVELIO.Protokollierung Prot { get => _prot; set => _prot = value; }
        public HtmlProtokollierung HtmlProt { get => _htmlprot; set => _htmlprot = value; }
        public int srid { get => _srid; set => _srid = value; }
        public GeogrBereichWGS84 Geobereich { get => _geobereich; set => _geobereich = value; }
        public string Datenvariablenname { get => _datenvariablenname; set => _datenvariablenname = value; }
        public string Geometrietyp { get => _geometrietyp; set => _geometrietyp = value; }
        public string VVSchemaname { get => "vv_daten"; }
        public string Verbindungsstring { get; set; }
        public int NummerImStapel { get => _nummerimstapel; set => _nummerimstapel = value; }
        public List<Allgemein.tag> Metadaten { get => _metadaten; set => _metadaten = value; }
        public Dictionary<string, Allgemein.Tabelle_oder_Datei> Datenformate { get => _datenformate; set => _datenformate = value; }

        /// <summary>
        /// Liest die relevanten Importparameter.
        /// </summary>
        internal bool imp_from_pg_Parameter()
        {
            string todo = "";
            // Single quotes in the name are doubled so that the name stays inside the SQL string
            // literal.
            todo = "SELECT * FROM vorverarbeitung.t_para_importdaten WHERE bezeichnung = '" + _bezeichner?.Replace("'", "''") + "'";

            // If the query fails, the method returns false before any field is set, so the caller
            // has to stop here rather than use the empty directory or area.
            if (!_dbpg.Abfrage("Importdaten", todo, "bezeichnung"))
            {
                return false;
            }
            _datenverzeichnis = _dbpg.AbfragenDict["Importdaten"][_bezeichner]["pfad"];
            // The directory is joined without a separator here, so the configured "pfad" has to
            // end with a backslash for the log to land in its Protokolle subfolder.
            _prot.Protokolldatei = new FileInfo(_datenverzeichnis + "Protokolle\\" + "Protokoll_Import_" + _bezeichner + ".txt");

            // A non-empty state (Bundesland) selection takes precedence; only when it is empty is
            // the area built from the country selection.
            if (_dbpg.AbfragenDict["Importdaten"][_bezeichner]["zuschnitt_wgs84_bundeslandauswahl"] != "")
            {
                _geobereich = new GeogrBereichWGS84(_dbpg.AbfragenDict["Importdaten"][_bezeichner]["zuschnitt_wgs84_bundeslandauswahl"]);
            }
            else
            {
                _geobereich = new GeogrBereichWGS84(_dbpg.AbfragenDict["Importdaten"][_bezeichner]["zuschnitt_wgs84_laenderauswahl"]);
            }

            // Convert.ToInt16 limits the SRID to 16 bits: for example 25832 fits, while any value
            // above 32767 throws an OverflowException.
            _srid = Convert.ToInt16(SYVELIO.Allgemein.NVL(_dbpg.AbfragenDict["Importdaten"][_bezeichner]["srid"], "0"));
            // The query filters on this one name, so the first result row is the parameter row of
            // this dataset, which is shown as a table in the HTML report.
            HtmlProt.BodyElemente.Append(HtmlProtokollierung.Erstelle_Tabelle("Datensatz " + _bezeichner, _dbpg.AbfragenDict["Importdaten"].First().Value, Datenverzeichnis));

            // Unlike the log path, a backslash is inserted here, so the import file is found
            // whether or not "pfad" ends with one.
            _importdatei = new FileInfo(_datenverzeichnis + "\\" + _dbpg.AbfragenDict["Importdaten"][_bezeichner]["dateiname"]);
            _datenvariablenname = _dbpg.AbfragenDict["Importdaten"][_bezeichner]["datenvariable_name"];
            return true;

        }
        /// <summary>
        /// Legt eine Tabelle im PostGIS mit dem Wertfeld und der Geometriespalte an.
        /// </summary>
        internal Pggeomtabelle GeoTabelleLeerAnlegen_VERALTET(string schemaname, string suffix)
        {
            Pggeomtabelle geotab = null;

            string attribut = "wert";
            string geom = "geom";

                // Example: with Bezeichner "abc", suffix "flaeche" and a fresh object, the counter
                // goes from 1 to 2 and the table is named "tt_abc_2_flaeche".
                int suffixab = ++NummerImStapel;
                geotab = new Pggeomtabelle("tt_" + Bezeichner + "_"+ suffixab.ToString() + "_" + suffix + "");
            geotab.Tabelle.Columns.Add(attribut, typeof(double));
            geotab.Tabelle.Columns.Add(geom, typeof(SqlGeometry));
            System.Collections.Generic.List<string> scripte = new System.Collections.Generic.List<string>();
            scripte.Add("DROP TABLE IF EXISTS " + geotab.NameSchema + "." + geotab.NameTabelle);
            scripte.Add("CREATE TABLE " + geotab.NameSchema + "." + geotab.NameTabelle + " ( " + attribut + " double precision)");
            // Registers a two-dimensional geometry column with the dataset's SRID and
            // _geometrietyp. Nothing in this class assigns the type, so Geometrietyp has to be set
            // before this call.
            scripte.Add("SELECT AddGeometryColumn ('" + geotab.NameSchema + "','" + geotab.NameTabelle + "','" + geom + "','" + srid + "','" + _geometrietyp + "',2, false)");
            _dbpg.ScripteAusführen(scripte);

            // The connection's status is copied only after all three scripts have run, so the log
            // reflects the whole batch.
            _prot.Status = _dbpg.Status;
            scripte.Clear();

            return geotab;
        }

        /// <summary>
        /// Schließt die Datenbankverbindung und erzeugt eine HTML-Datei.
        /// </summary>
        internal void Close()
        {
            // The placeholder has to be replaced before the body is written, or the report would
            // contain no attribute tables.
            HtmlProt.Body.Replace(HtmlProtokollierung.Platzhalter, HtmlProt.BodyElemente.ToString());
            // The file name is joined directly to the data directory, so it relies on the same
            // trailing backslash as the log path.
            System.IO.File.WriteAllText(_datenverzeichnis + _bezeichner + ".html", HtmlProt.Body.ToString());

            _prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "---------------------------------------", false, true, 1));
            // The connection's messages are appended after a separator line and before writing,
            // and the connection is closed only after that, so the text log contains them.
            _prot.Meldungsliste.AddRange(_dbpg.Meldungsliste);
            _prot.Schreibe();
            _dbpg.VerbSchliessen();
        }
    }
}
