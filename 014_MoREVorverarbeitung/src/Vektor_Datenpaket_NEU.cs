/*
 * Implements a vector data package that owns a Pggeomtabelle for its geometries. The constructor
 * fixes the package GUID and can create the empty geometry table with the given SRID.
 * VektorImport2geom reads extra attribute descriptions through an SQL template stored in the MDB.
 * It then has the layer build insert scripts, runs them and registers the table in Datenformate.
 * Transformation finds the source SRID and proj4, fills the target package's table with
 * transformed rows, registers it, and writes INSERT scripts for all of the target's Datenformate.
 * Koordinatensystem wraps a GDAL/OGR SpatialReference, caches its SRID, and builds scripts that
 * register a coordinate system for an import file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using System.Windows.Forms;
using static MoRE.Vorverarbeitung.VV;
using static SYVELIO.Protokollierung;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// Extends Datenpaket. Its geometry table is created or expected in the constructor, then
    /// filled by VektorImport2geom or, for a transformation target, by the source's Transformation.
    /// </summary>
    public class Vektor_Datenpaket_NEU : Datenpaket
    {
        #region private Felder
        private Pggeomtabelle _pggeometrietabelle;

        #endregion
        #region Eigenschaften

        public Pggeomtabelle PGGeometrieTabelle
        {
            get => _pggeometrietabelle;
            set => _pggeometrietabelle = value;
        }

        #endregion
        #region Methoden

        /// <summary>
        /// 
        /// </summary>
        /// <param name="bEzeichner"></param>
        /// <param name="id_guid"></param>
        /// <param name="id_guid_upper">wird von den neuen Vektorimporten nicht benötigt</param>
        /// <param name="PostgresVerbindung"></param>
        /// <param name="Mdb"></param>
        /// <param name="SRID"></param>
        /// <param name="Leere_Datensätze_und_Tabellen_erstellen">bei Transformationen wird pgeometrietabelle 
        /// schon in der Postgres-Datenbank von "Allgemein.Transformiere_Vektordatei" erstellt und wird dann hier nicht erstellt!</param>
        public Vektor_Datenpaket_NEU(string bEzeichner, string id_guid, string id_guid_upper, 
                                 postgres PostgresVerbindung, mdb Mdb, int? SRID, bool Leere_Datensätze_und_Tabellen_erstellen)
            : base(bEzeichner, PostgresVerbindung)
        {
            Bezeichner = bEzeichner;
            Dbpg = PostgresVerbindung; 
            MDB = Mdb;
            
            #region prüfen, ob SRID leer, -1 = leer
            // A null SRID is stored as -1 and passed on to the table creation below.
            if (SRID == null)
                srid = -1;
            else
                srid = Convert.ToInt32(SRID);
            #endregion

            Id_Upper = id_guid_upper;
            // A null or empty id_guid is replaced by a new GUID without hyphens, which is 32 hex
            // characters.
            if (SYVELIO.Allgemein.NVL(id_guid, "") != "")
                Id_Guid = id_guid;
            else
            {
                Id_Guid = Guid.NewGuid().ToString().Replace("-", "");
            }

            // The table gets its own new GUID as first argument, and the package GUID goes into
            // the iD_Upper slot. The table name therefore differs from Id_Guid, for example
            // "tt_vektor_geom_<new guid>".
            _pggeometrietabelle = new Pggeomtabelle(Guid.NewGuid().ToString().Replace("-", ""), Id_Guid, Dbpg, "vektor");
            Console.WriteLine("-----------> Vektor_Datenpaket: " + bEzeichner + ": _pggeometrietabelle.IdGuid: " + _pggeometrietabelle.IdGuid);
            
            // When false, no table is created, and Geometrietyp and the HTML frame are not set
            // here either.
            if (Leere_Datensätze_und_Tabellen_erstellen)
            {
                // A failed creation throws with the last connection message. Last() itself throws
                // if the connection recorded none.
                if (!_pggeometrietabelle.ErstelleGeotabelleInPostGIS(srid))
                    throw new Exception("5081 - Fehler! Geometrietabelle " + _pggeometrietabelle.IdGuid + " kann nicht erstellt werden!!\r\n" +
                                                                                                      Dbpg.Meldungsliste.Last().Meldung_Text);
                #region HtmlProtokollierung
                HtmlProt.Body = HtmlProtokollierung.Rahmen(bEzeichner + " > Attribute");
                #endregion

                Geometrietyp = "POLYGON";
            }

        }

        internal bool
        VektorImport2geom(
            int nummerImStapel,


            Vektor_Importdatei.Importpaket_Vektor importpaket,
            LayerInclKooSys lyr)
        {
            // Index is stored in the package and carried into the Datenformate entry below.
            Index = nummerImStapel;
            // Loads an SQL template from the settings table. Its ^MutterIdKlausel placeholder is
            // replaced by a clause limiting rows to this import package. The MDB query result is
            // not checked, and First() throws if it returned no row.
            MDB.Abfrage("zusatzattsql", 
                        "SELECT * FROM t_sachdaten_tabellen WHERE Id = 'Vorverarbeitung > Importdateien > Vektor > Layer > Importpaket > neue Attribute'",
                        "Id"
                        );
            var sql = MDB.AbfragenDict["zusatzattsql"].Values.First()["SQL"];
            sql = sql.Replace("^MutterIdKlausel", " AND ID_UPPER = '" + importpaket.id_guid_importpaket + "'");
            // A failure is only printed. The ContainsKey check below then leaves the attribute
            // dictionary empty.
            if (!Dbpg.Abfrage("zusatzattribs", sql, "id_guid"))
            {
                Console.WriteLine("Zusatzattribute konnten nicht gelesen werden!!!");
            }

            #region Vorgebrachte Zusatzatributinformationen holen
            Dictionary<string, Allgemein.tag> zusatzattributinfos = new Dictionary<string, Allgemein.tag>();
            Allgemein.tag tagunabhängig = null;
            if (Dbpg.AbfragenDict.ContainsKey("zusatzattribs"))
            {
                foreach (var zeileClass in Dbpg.AbfragenDict["zusatzattribs"].Values)
                {
                    Console.WriteLine(zeileClass["p2name"] + " > " + zeileClass["p2wert"] + " > " + zeileClass["p3wert"] + " > " + zeileClass["einheit"]);
                    tagunabhängig = new Allgemein.tag();
                    tagunabhängig.einheit = zeileClass["einheit"];
                    tagunabhängig.p2wert = zeileClass["p2wert"];
                    tagunabhängig.p3wert = zeileClass["p3wert"];
                    tagunabhängig.entstehung = zeileClass["entstehung"];
                    // Keyed by p2wert. Dictionary.Add throws if two rows share the same p2wert.
                    zusatzattributinfos.Add(zeileClass["p2wert"], tagunabhängig);
                }
            }
            #endregion

            List<string> scripte;

            // The layer receives the import package's field names under these fixed keys.
            var featureFieldValuesHash = new Dictionary<string, string>();
            featureFieldValuesHash.Add("feldname_feature_bezeichner", importpaket.feldname_feature_bezeichner);
            featureFieldValuesHash.Add("feldname_feature_id", importpaket.feldname_feature_id);
            featureFieldValuesHash.Add("feldname_feature_nummer", importpaket.feldname_feature_nummer);

            scripte = lyr.Get_Scripte_WriteFeatureGeometries2PostGIS(Dbpg, _pggeometrietabelle, Id_Guid, featureFieldValuesHash, zusatzattributinfos);

            // On failure the connection messages go into the protocol and the geometry table is
            // dropped before returning false.
            if (!Dbpg.ScripteAusführen(scripte))
            {
                Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                Prot.Meldungsliste.Add(new Ereignis(true, "Geometrien konnten nicht gespeichert werden in " + _pggeometrietabelle.NameKomplett));
                Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                Dbpg.ScriptAusführen("DROP TABLE " + PGGeometrieTabelle.NameKomplett);
                Prot.Meldungsliste.Add(new Ereignis("wurde Tabelle " + _pggeometrietabelle.NameKomplett + " gelöscht??"));
                return false;
            }

            Prot.Meldungsliste.Add(new Ereignis(false, "Geometrien erfolgreich eingefügt in " + _pggeometrietabelle.NameKomplett));

            // Registers the filled table with the package under the key "geomTabelle".
            Datenformate.Add("geomTabelle", 
                             new Allgemein.Tabelle_oder_Datei(
                                 "Direktimport", 
                                 "Direktimport aus Datei", 
                                 _pggeometrietabelle.IdGuid, 
                                 Id_Guid, 
                                 "pg_geomTabelle", 
                                 "",_pggeometrietabelle.NameKomplett,
                                 Index)
                            );

            List<string> scripteAttrib = new List<string>();

            return true;
        }

        /// <summary>
        /// Copies this package's geometries, transformed to srid_ziel, into the target package's
        /// table, which must already exist. It returns false if the source SRID mismatches, if the
        /// insert fails or if saving the Datenformate scripts fails.
        /// </summary>
        internal bool Transformation(Vektor_Datenpaket_NEU ZielVektorTransformation, int srid_quelle_0_wenn_Zusatzinfo_fehlt, int srid_ziel)
        {
            Console.WriteLine(srid);
            #region Initialisierung, Fehlerprüfung

            Prot.Meldungsliste.Clear();

            // nur so können im Zweifel die Meldungen sauber protokolliert werden
            Dbpg.Meldungsliste.Clear();

            var überschrift = "Vektor-Transformation (srid " + srid_quelle_0_wenn_Zusatzinfo_fehlt.ToString() + " nach " + srid_ziel.ToString() + ")";
            var neuerName = "Transformiert";
            Prot.Meldungsliste.Add(new Ereignis("Ü1", "Vektor_" + überschrift + "()"));

            // The passed SRID is tried first. Only if its proj4 lookup fails are SRID and proj4
            // read from the table column. If that also fails, the error is logged and the insert
            // is still attempted.
            _pggeometrietabelle.SRID = srid_quelle_0_wenn_Zusatzinfo_fehlt;
            if (_pggeometrietabelle.proj4_aus_SRID(Dbpg)) { }
            else if (!_pggeometrietabelle.proj4_und_SRID_aus_Geotabelleneigenschaften(Dbpg, out string fehlt))
            {
                Prot.Meldungsliste.Add(
                    new Ereignis(true, überschrift + "(von " + Id_Guid + ") > SRID und proj4 der geom-Spalte der Vektortabelle (" + _pggeometrietabelle.NameTabelle + ") konnte nicht eingelesen werden!)" +
                    "\r\n-----------------" + fehlt + "\r\n-----------------", false, true, 1));
            }
            else
            {
                Prot.Meldungsliste.Add(new Ereignis(PGGeometrieTabelle.NameTabelle + ".proj4_und_SRID_aus_Geotabelleneigenschaften()" +
                                                    "\r\n => srid = " + PGGeometrieTabelle.SRID + "\r\n => proj4 = " + PGGeometrieTabelle.Proj4));

                // The mismatch check runs only when the column values were read and a positive
                // SRID was passed. For example, passing 31467 while the column reports 25832
                // aborts with false; passing 0 skips the check.
                if (srid_quelle_0_wenn_Zusatzinfo_fehlt > 0 && _pggeometrietabelle.SRID != srid_quelle_0_wenn_Zusatzinfo_fehlt)
                {
                    Prot.Meldungsliste.Add(new Ereignis(true, überschrift + " > das SRID der geom-Spalte der Rastertabelle (" + _pggeometrietabelle.NameTabelle +
                                                              ") stimmt nicht dem SRID aus den Importpaketdetails!" +
                                                              "\r\n(" + _pggeometrietabelle.SRID + " vs. " + srid_quelle_0_wenn_Zusatzinfo_fehlt + ")", false, true, 1));

                    return false;
                }
            }

            #endregion
            #region erstellen der Transformationsbefehle

            var scripte = new List<string>();

            Prot.Meldungsliste.Add(new Ereignis("nach srid: " + srid_ziel.ToString()));
            // Inside this call the target table's SRID is set to srid_ziel and the source's
            // missing SRID or proj4 are filled in.
            scripte.Add(ZielVektorTransformation.PGGeometrieTabelle.InsertbefehlFürGeotabelleMitTrafo(Dbpg, _pggeometrietabelle, srid_ziel));

            if (!Dbpg.ScripteAusführen(scripte))
            {
                Prot.Meldungsliste.Add(
                    new Ereignis(true, überschrift + ") > INSERT into " + ZielVektorTransformation._pggeometrietabelle.NameKomplett + " fehlgeschlagen!!!!!" +
                                       "\r\nFehler beim Ausführen von SQL:" +
                                       "\r\n--------------------------------------------" +
                                       "\r\n" + string.Join("\r\n", scripte) +
                                       "\r\n--------------------------------------------" +
                                       "\r\n" + Dbpg.Meldungsliste.Last().Meldung_Text, false, true, 1)
                );
                return false;
            }

            Prot.Meldungsliste.Add(
                new Ereignis(false, überschrift + ") > INSERT into " + ZielVektorTransformation._pggeometrietabelle.NameKomplett + " erfolgreich!" +
                                    "\r\nSQL:" +
                                    "\r\n--------------------------------------------" +
                                    "\r\n" + String.Join("\r\n", scripte), false, true, 1)
            );

            // Registered under "GeomTabelle" + neuerName, which gives "GeomTabelleTransformiert".
            ZielVektorTransformation.Datenformate.Add("GeomTabelle" + neuerName, new Allgemein.Tabelle_oder_Datei("Transformation", überschrift, 
                                                      ZielVektorTransformation._pggeometrietabelle.IdGuid, Id_Guid, "pg_geomTabelle_" + neuerName, "", 
                                                      ZielVektorTransformation._pggeometrietabelle.NameKomplett, ZielVektorTransformation.Index));

            #region TabellenDaten in jeweilges TabellenDaten-SQL reinschreiben!
            List<string> scriptesave = new List<string>();
            // Every entry of the target is saved, not only the new one. The protocol line shows
            // the script from before set_tabellen_sql, while the saved script is taken after it.
            foreach (var kvp in ZielVektorTransformation.Datenformate)
            {
                Prot.Meldungsliste.Add(new Ereignis(false, kvp.Key + "\r\n  " + kvp.Value.get_INSERT_Script()));
                kvp.Value.set_tabellen_sql();
                scriptesave.Add(kvp.Value.get_INSERT_Script());
            }

            if (!Dbpg.ScripteAusführen(scriptesave))
            {
                Prot.Meldungsliste.Add(new Ereignis(true, "6667 - Fehler beim Ausführen von Scriptes (" + überschrift + ")"));
                Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                return false;
            }
            #endregion
            #endregion

            return true;
        }
        #endregion
    }

    /// <summary>
    /// Wraps a SpatialReference. The SRID and proj4 text are read from it lazily unless set
    /// directly.
    /// </summary>
    public class Koordinatensystem
    {
        #region private Felder
        private OSGeo.OSR.SpatialReference _spatref;
        #endregion
        #region public Eigenschaften

        public OSGeo.OSR.SpatialReference SpatialRef
        {
            get { return _spatref; }
            internal set { _spatref = value; }
        }

        public int SRID
        {
            get
            {
                // 0 means not yet determined. A failure also leaves 0, so the lookup and message
                // window repeat on every access until the lookup succeeds.
                if (_srid == 0)
                {
                    try
                    {
                        // Reads the authority code of the projected system (the coordinates of the
                        // features are in it, not in its GEOGCS). For a purely geographic system
                        // without PROJCS this path is empty and the SRID becomes 0.
                        _srid = Convert.ToInt32(_spatref.GetAttrValue("PROJCS|AUTHORITY", 1));
                    }
                    catch (Exception e)
                    {
                        MeldungsFenster.Zeigen("SRid kann nicht ermittelt werden!\r\nWird ersatzweise zu 0 gesetzt!\r\nGgf. Einträge in proj4text beim Import-Datensatz beachten!\r\n\r\n" + e);
                        _srid = 0;
                    }
                    return _srid;
                }
                else
                    return _srid;
            }
        }

        public string Proj4Text
        {
            get
            {
                // An empty string means no text was set. The proj4 is then exported from the
                // spatial reference on each access without being stored.
                if (_proj4text=="")
                {
                    _spatref.ExportToProj4(out string esritextausgabe);
                    return esritextausgabe;
                }
                else
                    return _proj4text;
            }
            internal set { _proj4text = value; }
        }
        #endregion
        #region private Felder     int _srid = 0;
        private int _srid = 0;
        private string _proj4text = "";
        #endregion
        #region Methoden

        /// <summary>
        /// 
        /// </summary>
        /// <param name="Id_Guid_Importdatei"></param>
        /// <param name="mDB"></param>
        /// <param name="dBPG"></param>
        /// <param name="Proj4TextOderSRText"></param>
        /// <param name="SRID"></param>
        /// <param name="Beschreibungstext"></param>
        /// <returns></returns>
        internal List<string> VerknüpfenUndDefinitionNeuAnlegenWennNichtExistent( string Id_Guid_Importdatei, mdb mDB, postgres dBPG, string Proj4TextOderSRText, string SRID, string Beschreibungstext)
        {
            #region Parameter definieren und Scripteaufruf vorbereiten in Abhängigkeit vom Inputformat

            List<string> scripte = new List<string>();
            string ResultDict = "";
            // A nonzero SRID or the format "Proj4Text" selects the first template. SRID "0" with
            // "SRText" selects the text template. Anything else shows a message and returns an
            // empty list, for example SRID "0" with format "WKT".
            if (SRID != "0" || Proj4TextOderSRText == "Proj4Text")
            {
                ResultDict = "Vorverarbeitung > Scripte > Importdateien > KooSysBeschrAlsProj4_oder_SRID > ErstelleGgfNeuesKoosrid";
            }
            else if (Proj4TextOderSRText == "SRText")
            {
                ResultDict = "Vorverarbeitung > Scripte > Importdateien > KooSysBeschrAlsText > ErstelleGgfNeuesKoosrid";
            }
            else
            {
                MeldungsFenster.Zeigen("Fehler bei Koordinatensystem > DefinitionNeuAnlegenWennNichtExistent");
                return scripte;
            }
            // Expects the "AllgParameter" query to be loaded in the MDB already, keyed by setting
            // name with a "Wert" column.
            var sqlscript = mDB.AbfragenDict["AllgParameter"][ResultDict]["Wert"];
            // Each placeholder is replaced through Regex.Replace, so the values are escaped first.
            // Regex.Replace throws if a value is null.
            sqlscript = System.Text.RegularExpressions.Regex.Replace(sqlscript, "PHIdGuid", SqlTextliteral(Id_Guid_Importdatei));
            sqlscript = System.Text.RegularExpressions.Regex.Replace(sqlscript, "PHProjectionText", SqlTextliteral(Beschreibungstext));
            sqlscript = System.Text.RegularExpressions.Regex.Replace(sqlscript, "PHSRID", SqlTextliteral(SRID));

            #endregion
            #region Ausführnung durchführen 

            // SQLscript aus Einstellungen holen, ändern und einfach hier ausführen ... sind nur zwei Abfragen ....
            if (dBPG.Abfrage("SRIDScripte", sqlscript, "ID"))
            {
                scripte.Add(dBPG.AbfragenDict["SRIDScripte"].Values.First()["insert_into_spatial_ref_sys"]);
                scripte.Add(dBPG.AbfragenDict["SRIDScripte"].Values.First()["insert_into_syvelio_spatial_ref_sys"]);
                scripte.Add(dBPG.AbfragenDict["SRIDScripte"].Values.First()["updateimpdatei"]);
            }


            return scripte;
            #endregion
        }

        /// <summary>
        /// Doubles single quotes for SQL text and doubles '$' because a Regex.Replace replacement
        /// reads "$$" as one '$'. For example, "a'b $1" becomes "a''b $$1", which ends up in the
        /// SQL as "a''b $1".
        /// </summary>
        private static string SqlTextliteral(string wert)
        {
            return wert?.Replace("'", "''").Replace("$", "$$");
        }
        #endregion
    }
}
