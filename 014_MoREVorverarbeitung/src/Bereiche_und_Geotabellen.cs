/*
 * Describes time and geographic areas and manages PostGIS tables that hold imported geometries.
 * ZeitBereich, GeogrBereich and TiffDateiFormat only hold values. GeogrBereichWGS84 sets two
 * degree corners from a region name. Pggeomtabelle derives its table name from a GUID and a kind,
 * and places it in schema vv_daten. It creates the table, reads the SRID and proj4 text from the
 * database into its own fields, and builds a transforming INSERT from another table. Its
 * Funktionausführen overloads run SQL and collect the heading, scripts, database messages and
 * outcome in a fresh ErfolgUndMeldungen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using static SYVELIO.Protokollierung;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// Holds two integer bounds together with the names of an aggregation method and an
    /// invalid-value rule. The constructor copies them without checking their order or content.
    /// </summary>
    public class ZeitBereich
    {
        public ZeitBereich(int from, int to, string aggregierungsmethode, string regelungültigewerte)
        {
            this.von = from;
            this.bis = to;
            Aggregierungsmethode = aggregierungsmethode;
            Regel_Ungültige_Werte = regelungültigewerte;
        }
        #region Eigenschaften
        public int von { get; set; }
        public int bis { get; set; }
        public string Aggregierungsmethode { get; set; }
        public string Regel_Ungültige_Werte { get; set; }
        #endregion
    }

    public class GeogrBereich
    {
        #region Eigenschaften

        public int r_von_index { get; set; }
        public int h_von_index { get; set; }
        public int r_bis_index { get; set; }
        public int h_bis_index { get; set; }
        /// <summary>
        /// The count includes both ends: r_von_index 10 and r_bis_index 14 give 14 - 10 + 1 = 5
        /// columns. If bis is less than von, the result is zero or negative.
        /// </summary>
        public int nrechts { get { return r_bis_index - r_von_index + 1; } } //     //berechnet aus r_bis und r_von index
        /// <summary>
        /// Counted the same way as nrechts: h_von_index 3 and h_bis_index 3 give 1 row.
        /// </summary>
        public int nhoch { get { return h_bis_index - h_von_index + 1; } }   //     //berechnet aus h_bis und h_von index
        public string raum_einheit;

        public string Regel_Ungültige_Werte { get; set; }
        public string Name { get; internal set; }
        public double r_pixelwidth { get; set; }
        public double h_pixelheight { get; set; }
        public double r_von { get; set; }
        public double r_bis { get; set; }
        public double h_von { get; set; }
        public double h_bis { get; set; }
        #endregion
    }

    /// <summary>
    /// Corner degrees are held as Komplex pairs. The name constructor sets only the corners. Index
    /// corners and nlon/nlat stay at their defaults until a caller sets them.
    /// </summary>
    public class GeogrBereichWGS84
    {
        #region private Felder
        private int _nlon = 0;
        private int _nlat = 0;

        /// <summary>
        /// vongrad has only a getter, so only the name constructor can set this corner.
        /// </summary>
        private Komplex _vongrad;
        private Komplex _bisgrad;
        private Komplex _vonindex;
        private Komplex _bisindex;
        #endregion
        #region öffentliche Eigenschaften
        public Komplex vongrad
        {
            get { return _vongrad;}
        }
        public Komplex bisgrad
        {
            get { return _bisgrad; }
            
            set { _bisgrad = value; }
        }
        public Komplex vonindex
        {
            get { return _vonindex; }
            set { _vonindex = value; }
        }
        public Komplex bisindex
        {
            get { return _bisindex; }
            set { _bisindex = value; }
        }
        public int nlon
        {
            get { return _nlon; }
            set { _nlon = value; }
        }
        public int nlat
        {
            get { return _nlat; }
            set { _nlat = value; }
        }
        #endregion 
        #region Methoden

        /// <summary>
        /// Leaves both degree corners null.
        /// </summary>
        public GeogrBereichWGS84()
        {

        }
        /// <summary>
        /// setzt das Bezugsraumschema auf Deutschland, das GanzMini oder Baden-Würtemberg 
        /// </summary>
        /// <param name="Bereichsname"></param>
        public GeogrBereichWGS84(string Bereichsname)
        {
            #region zuvor in AdaptiereVor
            // Names are compared exactly, including case. Any other name leaves both corners null.
            // For "Deutschland" the pairs run from (6, 47) to (15, 55).
            if (Bereichsname == "Deutschland")
            {
                _vongrad = new Komplex(6.0, 47.0);
                _bisgrad = new Komplex(15.0, 55.0);
            }
            else if (Bereichsname == "Baden-Württemberg")
            {
                _vongrad = new Komplex(6.0, 47.0);
                _bisgrad = new Komplex(11.0, 50.0);
            }
            else if (Bereichsname == "GanzMini")
            {
                _vongrad = new Komplex(6.00, 47.00);
                _bisgrad = new Komplex(6.13, 47.15);
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// Only stores its arguments. The file name comes from the GUID alone: GUID "ab12" gives
    /// "tiffdatei_ab12".
    /// </summary>
    public class TiffDateiFormat
    {
        #region Felder
        string _id_guid;
        string _id_upper;
        postgres _dbpg;
        #endregion
        #region Eigenschaften
        private string _namedatei = "";
        public string NameDatei { get => _namedatei; set => _namedatei = value; }
        public string IdGuid { get => _id_guid; set => _id_guid = value; }
        #endregion
        #region Methoden

        /// <summary>
        /// 
        /// </summary>
        /// <param name="iD_Guid"></param>
        /// <param name="iD_Upper">obsolete</param>
        /// <param name="dBpg"></param>
        /// <param name="vektoroderraster"></param>
        public TiffDateiFormat(string iD_Guid, string iD_Upper, postgres dBpg, string vektoroderraster)
        {
            _id_guid = iD_Guid;
            _id_upper = iD_Upper;
            _dbpg = dBpg;
            _namedatei = "tiffdatei_" + iD_Guid;
        }
        #endregion
    }

    /// <summary>
    /// Describes one table in schema vv_daten. SRID and Proj4 start empty and are filled from the
    /// database by the proj4 methods before a transforming insert is built.
    /// </summary>
    public class Pggeomtabelle
    {
        #region Felder

        string _id_upper;
        string _id_guid;
        string _proj4;
        int? _srid;
        postgres _dbpg;
        string _nametabelle = "";
        DataTable _tabelle = new DataTable();
        List<Ereignis> _meldungsliste = new List<Ereignis>();
        bool _status = true;
        private Allgemein.ErfolgUndMeldungen _erfolgundmeldungen = new Allgemein.ErfolgUndMeldungen();

        #endregion
        #region Konstruktoren, Methoden

        /// <summary>
        /// This constructor sets only the table name. GUIDs and the connection stay null, so
        /// methods that use _dbpg or Dbpg need it set first.
        /// </summary>
        public Pggeomtabelle(string tabelle)
        {
            _nametabelle = tabelle;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="iD_Guid"></param>
        /// <param name="iD_Upper">obsolet</param>
        /// <param name="dBpg"></param>
        /// <param name="vektoroderraster"></param>
        public Pggeomtabelle(string iD_Guid, string iD_Upper, postgres dBpg, string vektoroderraster)
        {
            _id_guid = iD_Guid;
            _id_upper = iD_Upper;
            _dbpg = dBpg;

            // For kind "vektor" and GUID "g1" the table is "tt_vektor_geom_g1", and NameKomplett
            // gives "vv_daten.tt_vektor_geom_g1".
            _nametabelle = "tt_" + vektoroderraster + "_geom_" + iD_Guid;
        }

        #endregion
        #region öffentliche Eigenschaften
        public bool Status { get => _status; internal set => _status = value; }
        public Allgemein.ErfolgUndMeldungen Erfolgundmeldungen { get => _erfolgundmeldungen; set => _erfolgundmeldungen = value; }
        public string NameSchema => "vv_daten";
        public string NameTabelle { get => _nametabelle; set => _nametabelle = value; }
        public DataTable Tabelle { get => _tabelle; set => _tabelle = value; }
        /// <summary>
        /// schemaname und tabellenname - mit schema-Punkt getrennt
        /// </summary>
        public string NameKomplett => NameSchema + "." + _nametabelle;
        public string IdGuid { get => _id_guid; set => _id_guid = value; }
        public string IdUpper { get => _id_upper; set => _id_upper = value; }
        public int? SRID { get => _srid; internal set => _srid = value; }
        public List<Ereignis> Meldungsliste { get => _meldungsliste; internal set => _meldungsliste = value; }
        public string Proj4 { get => _proj4; internal set => _proj4 = value; }
        public postgres Dbpg { get => _dbpg; internal set => _dbpg = value; }
        #endregion
        #region Methoden

        /// <summary>
        /// 
        /// </summary>
        /// <param name="srid"></param>
        /// <returns></returns>
        public bool ErstelleGeotabelleInPostGIS(int srid)
        {
            List<string> scripte = new List<string>();
            // The geom column is created without a type or SRID. The next statement limits it to
            // two dimensions.
            string create_geomtable = @"CREATE TABLE " + NameKomplett + "  (" +
                                      "  bezeichner character varying(200),  " +
                                      "  featureid character varying(200),  " +
                                      "  nummer character varying(200),  " +
                                      "  wert double precision,  " +
                                      "  geom geometry,  " +
                                      "  id_guid character varying(60) COLLATE pg_catalog.\"default\")";
            scripte.Add(create_geomtable);
            scripte.Add("ALTER TABLE " + NameKomplett + " ADD CONSTRAINT enforce_dims_geom CHECK (st_ndims(geom) = 2)");

            // The table must exist before UpdateGeometrySRID can record the SRID of its geom
            // column, so the creation batch runs and succeeds first.
            if (!_dbpg.ScripteAusführen(scripte)) return false;

            scripte.Clear();
            // srid is written as given. Vektor_Datenpaket_NEU passes -1 when it has no SRID.
            scripte.Add("SELECT UpdateGeometrySRID('" + NameSchema + "','" + _nametabelle + "', 'geom', " + srid + ")");

            if (!_dbpg.ScripteAusführen(scripte)) return false;

            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="quell_geotabelle"></param>
        /// <param name="ziel_srid"></param>
        /// <param name="dbpg"></param>
        public string InsertbefehlFürGeotabelleMitTrafo(postgres dbpg, Pggeomtabelle quell_geotabelle, int ziel_srid)
        {
            // Fills the source's SRID and proj4 from the database if either is missing. The result
            // is not checked here, so the text uses whatever Proj4 the source holds afterwards.
            if (!quell_geotabelle.SRID.HasValue || quell_geotabelle.Proj4 == null)
            {
                quell_geotabelle.proj4_und_SRID_aus_Geotabelleneigenschaften(dbpg, out string fehlt);
            }
            // The target SRID must be set before proj4_aus_SRID, because that method looks up the
            // current _srid.
            SRID = ziel_srid;
            proj4_aus_SRID(dbpg);

            // Only builds the text; the caller runs it. ST_Transform takes the source proj4 text
            // and the target SRID, so the source does not need a matching spatial_ref_sys entry.
            return "INSERT INTO " + NameKomplett +
                   "  (wert,bezeichner,featureid,nummer, geom, id_guid)" +
                   "  SELECT wert,bezeichner,featureid,nummer, ST_Transform(geom, '" + quell_geotabelle.Proj4 + "', " + SRID + ") as geom,id_guid " +
                   "  FROM " + quell_geotabelle.NameKomplett;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dbpg"></param>
        internal bool proj4_und_SRID_aus_Geotabelleneigenschaften(postgres dbpg, out string fehlermeldung)
        {
            // -1 gives the concatenated OR clause a number when no SRID is known yet.
            if (!_srid.HasValue)
                _srid = -1;

            // Matches either the SRID registered for the geom column or the one already held.
            // Results are keyed by srid, and the first entry is taken below.
            string abfr_projekt = "SELECT s.srid, proj4text FROM spatial_ref_sys s " +
                                  " WHERE s.srid = Find_SRID('" + NameSchema + "', '" + _nametabelle + "', 'geom') OR s.srid = " + _srid;

            if (!dbpg.Abfrage("LeseSRIDundProj4 KooSystem", abfr_projekt, "srid"))
            {
                fehlermeldung = "proj4_und_SRID_aus_Geotabelleneigenschaften:" +
                    "\r\nFehler beim Ausführen von" +
                    "\r\n" + abfr_projekt;

                // Appends the last message that the connection recorded for the failed query.
                fehlermeldung += "\r\n" + dbpg.Meldungsliste.Last()?.ToString();

                return false;
            }

            // First() throws if the query succeeded but returned no row.
            _srid = Convert.ToInt32(dbpg.AbfragenDict["LeseSRIDundProj4 KooSystem"].Values.First()["srid"]);
            _proj4 = dbpg.AbfragenDict["LeseSRIDundProj4 KooSystem"].Values.First()["proj4text"];

            // cleanup
            fehlermeldung = "";
            // Removes the result under its name from both collections of the connection.
            dbpg.Abfragen.Remove("LeseSRIDundProj4 KooSystem");
            dbpg.AbfragenDict.Remove("LeseSRIDundProj4 KooSystem");
            fehlermeldung = "";
            return true;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="dbpg"></param>
        internal bool proj4_aus_SRID(postgres dbpg)
        {
            // Looks up proj4 for the current _srid through the connection held in the field, not
            // the parameter. On failure _proj4 keeps its old value.
            if (!Allgemein.proj4_aus_SRID(_dbpg, _srid, out string proj4stringausdb)) return false;
            _proj4 = proj4stringausdb;
            return true;
        }

        /// <summary>
        /// Reads the raster metadata of the rows with this object's id_guid. ST_MetaData(r) is
        /// expanded into columns, and the result is keyed by id.
        /// </summary>
        internal Dictionary<string, string> Info_Rasterattribute()
        {
            string abfragename = "Rasterattribute " + _nametabelle + " " + _id_guid;
            if (!Dbpg.Abfrage(abfragename,
                " SELECT id, (md).*" +
"  FROM (SELECT id, ST_MetaData(r) As md 	FROM " + NameKomplett + "	WHERE id_guid = '" + _id_guid + "' ) xxx",
                "id"
                )) return null;
            // Reads the entry stored under this query's own name. If the query failed, null
            // comes back.
            Dictionary<string, string> geotab_info = this.Dbpg.AbfragenDict[abfragename].Values.First();
            return geotab_info;
        }

        /// <summary>
        /// Replaces the stored result object, then logs the heading and every script before running
        /// them as one batch. The returned object is the same one exposed as Erfolgundmeldungen.
        /// </summary>
        internal Allgemein.ErfolgUndMeldungen Funktionausführen(string Funktionsname, string Überschrift, List<string> scripte)
        {
            _erfolgundmeldungen = new Allgemein.ErfolgUndMeldungen();
            // Clearing the connection messages first means only messages from this run are copied
            // into the result on failure.
            Dbpg.Meldungsliste.Clear();

            Erfolgundmeldungen.Meldungen.Add(new Ereignis("Ü1", Überschrift));
            foreach (string script in scripte)
            {
                Erfolgundmeldungen.Meldungen.Add(new Ereignis(false,  script));
            }

            if (!Dbpg.ScripteAusführen(scripte))
            {
                Erfolgundmeldungen.Meldungen.AddRange(Dbpg.Meldungsliste);
                Erfolgundmeldungen.Meldungen.Add(new Ereignis(true,
                    "\r\n//  Funktion " + Funktionsname + " nicht erfolgreich!!"));
                Erfolgundmeldungen.Status = false;
                return Erfolgundmeldungen;
            }

            Erfolgundmeldungen.Meldungen.Add(new Ereignis(false,
                                       "\r\n//  Funktion " + Funktionsname + " erfolgreich ausgeführt'"));
            Erfolgundmeldungen.Status = true;
            return Erfolgundmeldungen;
        }

        /// <summary>
        /// Single-script variant with the same flow. The script is logged with a leading line
        /// break.
        /// </summary>
        internal Allgemein.ErfolgUndMeldungen Funktionausführen(string Funktionsname, string Überschrift, string script)
        {
            _erfolgundmeldungen = new Allgemein.ErfolgUndMeldungen();
            Dbpg.Meldungsliste.Clear();

            Erfolgundmeldungen.Meldungen.Add(new Ereignis("Ü1", Überschrift));
            Erfolgundmeldungen.Meldungen.Add(new Ereignis(false, "\r\n" +  script));

            if (!Dbpg.ScriptAusführen(script))
            {
                Erfolgundmeldungen.Meldungen.AddRange(Dbpg.Meldungsliste);
                Erfolgundmeldungen.Meldungen.Add(new Ereignis(true,
                    "\r\n//  Funktion " + Funktionsname + " nicht erfolgreich!!"));
                Erfolgundmeldungen.Status = false;
                return Erfolgundmeldungen;
            }

            Erfolgundmeldungen.Meldungen.Add(new Ereignis(false,
                                       "\r\n//  Funktion " + Funktionsname + " erfolgreich ausgeführt'"));
            Erfolgundmeldungen.Status = true;
            return Erfolgundmeldungen;
        }

      
        #endregion
    }
}
