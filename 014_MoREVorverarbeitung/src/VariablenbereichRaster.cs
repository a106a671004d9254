/*
 * Loads the description of a raster variable range from PostgreSQL and turns its rows into
 * Variable objects keyed by name. The SQL texts come from a parameter table held by the mdb
 * object, and the results are read back from the postgres object's AbfragenDict. A
 * VariablenbereichRaster is built with one import file and then needs LesenVariablenbereichRaster
 * for the range attributes and LeseBereichsvariablenRasterImportpaket for the variables. The
 * remaining classes are plain holders for vector features, their fields and raster dimension
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSGeo.GDAL;
using OSGeo.OGR;
using SYVELIO;
using System.Data.Common;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// Holds one variable range: its name, final variable name, rule for invalid values and the
    /// variables it contains, filled by the read methods below.
    /// </summary>
    public class VariablenbereichRaster
    {
        /// <summary>
        /// Keyed by Variable.Name, so Dictionary.Add throws on a second variable with the same
        /// name.
        /// </summary>
        private Dictionary<string, Variable> _bereichsvariablen = new Dictionary<string, Variable>();
        private SYVELIO.Datenbankfunktionen.postgres _dbpg;
        private SYVELIO.Datenbankfunktionen.mdb _mdb;
        /// <summary>
        /// Only one of _ncdfdat and _geotiffdat is set, depending on the constructor used; the
        /// other stays null.
        /// </summary>
        private Ncdf_Raster_Importdatei _ncdfdat;
        private GeoTiff_Raster_Importdatei _geotiffdat;
        private string _variablenname_final;
        private string _var_regel_ungueltige_werte;
        private string _name;
        public VariablenbereichRaster( SYVELIO.Datenbankfunktionen.postgres dbpg, SYVELIO.Datenbankfunktionen.mdb MDB, Ncdf_Raster_Importdatei vorvimpdat)
        {
            _dbpg = dbpg;
            _mdb = MDB;
            _ncdfdat = vorvimpdat;
        }

        public VariablenbereichRaster( SYVELIO.Datenbankfunktionen.postgres dbpg, SYVELIO.Datenbankfunktionen.mdb MDB, GeoTiff_Raster_Importdatei vorvimpdat)
        {
            _dbpg = dbpg;
            _mdb = MDB;
            _geotiffdat = vorvimpdat;
        }

        public bool LesenVariablenbereichRaster(string id_guid_variablenbereich)
        {
            try
            {
                // The query template sits in the Wert column of the parameter row with this key;
                // every occurrence of PH01 is replaced by the guid as plain text.
                string sql = _mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdatenpaket > Raster > Variablenbereich Lesen"]["Wert"];
                sql = sql.Replace("PH01", id_guid_variablenbereich);
                // Rows land under the key Variablenbereich; only the first row is used, so an
                // empty result makes First() throw and the method returns false through the catch.
                _dbpg.Abfrage("Variablenbereich", sql, "id_guid");
                _variablenname_final = _dbpg.AbfragenDict["Variablenbereich"].Values.First()["variablenname"];
                _var_regel_ungueltige_werte = _dbpg.AbfragenDict["Variablenbereich"].Values.First()["regel_ungueltige_werte"];
                _name = _dbpg.AbfragenDict["Variablenbereich"].Values.First()["name"];
                return true;
            }
            catch (Exception e)
            {
                // Any failure here, including a missing parameter key or column, ends up in this
                // message and a false result.
                MeldungsFenster.Zeigen(
                    "Fehler beim Einlesen der Variablenbereichsattribute\r\nVermutlich wurde beim Erstellen des Importpakets kein Variablenbereich ausgewählt.\r\n" + e);
                return false;
            }
        }

        internal bool LeseBereichsvariablenRasterImportpaket(string id_variablenbereich)
        {
            // This template uses the placeholder PHIdGuid, not PH01.
            string sql = _mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdatenpaket > Raster > Variablenbereich > Variablen Lesen"]["Wert"];
            sql = sql.Replace("PHIdGuid", id_variablenbereich);
            _dbpg.Abfrage("VariablenImBereich", sql, "id_guid");

            // Cleared before the check, so after a failed read the range holds no variables.
            _bereichsvariablen.Clear();
            // A missing result entry is taken to mean the range has no variables.
            if (!_dbpg.AbfragenDict.ContainsKey("VariablenImBereich"))
            {
                MeldungsFenster.Zeigen("Die Variablen des Bereichs konnten nicht eingelesen werden.\r\nGibt es im Variablenbereich eine oder mehrere Variablen?");
                // Besides the popup, an Ereignis is added to the Meldungsliste of the postgres
                // object.
                _dbpg.Meldungsliste.Add(new Protokollierung.Ereignis(
                    true, "Die Variablen des Bereichs konnten nicht eingelesen werden.\r\nBitte definieren Sie im Variablenbereich eine oder mehrere Variablen."));
                return false;
            }

            // Each row becomes one Variable; einheit_neu goes to Einheit and einheit_original to
            // Einheit_original. A duplicate name throws out of this loop, leaving the variables
            // added so far in place.
            foreach (Dictionary<string, string> var in _dbpg.AbfragenDict["VariablenImBereich"].Values)
            {
                Variable variablePaket = new Variable(var["name"]);
                variablePaket.Id_Guid = var["id_guid"];
                variablePaket.Formel = var["formel"];
                variablePaket.von = var["von"];
                variablePaket.bis = var["bis"];
                variablePaket.Einheit_original = var["einheit_original"];
                variablePaket.Einheit = var["einheit_neu"];
                variablePaket.Bezeichner = var["bezeichner"];
                _bereichsvariablen.Add(variablePaket.Name, variablePaket);
            }
            return true;
        }

        /// <summary>
        /// Builds the variables by running, for each variable row, an attribute query from
        /// T_Sachdaten_Tabellen and taking the value of its Name row.
        /// </summary>
        internal bool LeseBereichsvariablenRasterImportpaket_ALTUNNÖTIG(string id_variablenbereich)
        {
            string sql = _mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdatenpaket > Raster > Variablenbereich > Variablen Lesen"]["Wert"];
            sql = sql.Replace("PH01", id_variablenbereich);
            _dbpg.Abfrage("VariablenImBereich", sql, "id_guid");

            string attribut = "Vorverarbeitung > Importdateien > Raster > Attribute";
            _mdb.Abfrage("BereichsvariablenAttribute", "SELECT Id, [SQL], SQL_MutterIdKlausel FROM T_Sachdaten_Tabellen WHERE Id = '" + attribut +
                                                    "'", "Id");
            string sql_var = _mdb.AbfragenDict["BereichsvariablenAttribute"][attribut]["SQL"];
            string sql_var_MutterIdKlausel = _mdb.AbfragenDict["BereichsvariablenAttribute"][attribut]["SQL_MutterIdKlausel"];
            // The caret is escaped so it matches literally. ^MutterIdKlausel is replaced before
            // ^MutterId, because ^MutterId is a prefix of it and would otherwise cut the clause
            // placeholder apart.
            sql_var = Regex.Replace(sql_var, @"\^MutterIdKlausel", sql_var_MutterIdKlausel);
            string sql_temp = "";
            _bereichsvariablen.Clear();
            foreach (Dictionary<string, string> var in _dbpg.AbfragenDict["VariablenImBereich"].Values)
            {
                sql_temp = sql_var;
                // The variable's id_var is inserted in single quotes as a SQL string literal.
                sql_temp = Regex.Replace(sql_temp, @"\^MutterId", "'" + var["id_var"] + "'");
                // Stops with false on the first failed query; variables added in earlier passes
                // remain.
                if (!_dbpg.Abfrage("Variablen", sql_temp, "p1name")) return false;
                _bereichsvariablen.Add(_dbpg.AbfragenDict["Variablen"]["Name"]["p1wert"], new Variable(_dbpg.AbfragenDict["Variablen"]["Name"]["p1wert"]));

                // Writes the first row of the Variablen result as an HTML table into the protocol
                // of the NetCDF import file.
                _ncdfdat.HtmlProt.BodyElemente.Append(HtmlProtokollierung.Erstelle_Tabelle("Variable " + _dbpg.AbfragenDict["Variablen"]["Name"]["p1wert"],
                    _dbpg.AbfragenDict["Variablen"].First().Value, ""));
                // The Variablen entry is removed from both collections so the next pass does not
                // find the previous variable's result.
                _dbpg.AbfragenDict.Remove("Variablen");
                _dbpg.Abfragen.Remove("Variablen");
            }

            return true;
        }

        internal bool LeseBereichsvariablenRasterDatenpaket(string id_variablenbereich)
        {
            return true;
        }


        /// <summary>
        /// Returns the internal dictionary itself, so callers see later reads; the internal setter
        /// swaps in another instance.
        /// </summary>
        public Dictionary<string, Variable> VariablenDesBereichs
        {
            get { return _bereichsvariablen; }
            internal set { _bereichsvariablen = value; }
        }
    }
    /// <summary>
    /// A vector feature: its attribute fields by name, its OGR geometry and the keys that identify
    /// it and its layer.
    /// </summary>
    public class SYVELIOFeature
    {
        private Dictionary<string, Feld> _featureattribute;
        /// <summary>
        /// The public field and the Geometrie property expose the same reference.
        /// </summary>
        public OSGeo.OGR.Geometry _geometrie;

        public string Id_Guid { get; set; } //Guid des Features, eindeutiger zusammengesetzter Schlüssel
        public string Id_Guid_Layer { get; set; } //Guid des lez. Layers, eindeutiger zusammengesetzter Schlüssel
        public string Id_FeldName { get; internal set; } // Feldname des Primären Schlüssels der Featureclass
        public string Id { get; internal set; } // Id des Primären Schlüssels der Featureclass

        public Dictionary<string, Feld> Featureattribute
        {
            get { return _featureattribute; }
            set { _featureattribute = value; }
        }

        public OSGeo.OGR.Geometry Geometrie
        {
            get { return _geometrie; }
            set { this._geometrie = value; }
        }
    }
    /// <summary>
    /// Describes a feature field; one constructor serves for the field definition, the other for a
    /// single attribute value.
    /// </summary>
    public class Feld
    {
        /// <summary>
        /// Definition form: Id_Guid, Id_Guid_Feature and Feldwert stay null.
        /// </summary>
        public Feld(string FeldName, string DatenTyp, int FeldLänge)
        {
            Name = FeldName;
            Datentyp = DatenTyp;
            Feldlänge = FeldLänge;
        }


        /// <summary>
        /// Value form: the feature guid comes first, the guid of the attribute row second; Datentyp
        /// stays null and Feldlänge 0.
        /// </summary>
        public Feld(string IdGuidFeature, string IdGuid, string FeldName, string FeldWert)
        {
            Id_Guid = IdGuid;
            Id_Guid_Feature = IdGuidFeature;
            Name = FeldName;
            Feldwert = FeldWert;
        }
        /// <summary>
        /// Guid der Aktuellen Attributzeile eindeutiger zusammengesetzer Schlüssel
        /// </summary>
        public string Id_Guid { get; set; }
        /// <summary>
        /// Guid des Aktuellen Features eindeutiger zusammengesetzter Schlüssel
        /// </summary>
        public string Id_Guid_Feature { get; set; }
        /// <summary>
        /// Name des Feldes (Attributes)
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Wert der Attributzeile
        /// </summary>
        public string Feldwert { get; set; }
        /// <summary>
        /// Datentyp des Feldes (Attributes)
        /// </summary>
        public string Datentyp { get; set; }
        /// <summary>
        /// Feldlänge des Feldes (Attributes)
        /// </summary>
        public int Feldlänge { get; set; }
        /// <summary>
        /// Einheit des Feldes (Attributes)
        /// </summary>
        public Einheit Einheit { get; set; }

    }


    /// <summary>
    /// Describes one raster dimension: resolution with its unit and type, array size, fill value
    /// and offset.
    /// </summary>
    public class Attribute
    {
        private int _arraygroesse;
        public double Auflösung { get; set; }
        public Einheit Auflösung_Einheit { get; set; }
        /// <summary>
        /// A System.Type rather than a type name, unlike Offset_Datentyp, which is kept as a
        /// string.
        /// </summary>
        public Type Auflösung_Datentyp { get; set; }
        public string DimTyp { get; set; }
        public string RaumOderZeit { get; set; }
        public int Arraygröße
        {
            get { return _arraygroesse; }
            set { _arraygroesse = value; }
        }

        public int Multiplikatoroffset
        {
            get
            {
                if (_arraygroesse == 1) return 0;
                else return 0;
            }
        }
        public double Füllwert { get; set; }
        public string Offset { get; set; }
        public string Offset_Datentyp { get; set; }
    }
}
