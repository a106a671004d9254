/*
 * Wraps an OGR layer together with its coordinate system, its field definitions and an in-memory
 * copy of its features, and builds SQL scripts that move all of this into PostGIS.
 * Get_OGRLayerFelder has to run before Get_OGRLayerFeatures_mit_OGRSachUndGeometriedaten, because
 * each feature's attributes are read by the position of the field in Felder.
 * pgFuegeFlächenFeldHinzu writes an area value into each OGR feature.
 * Get_Scripte_WriteFeatureGeometries2PostGIS then walks the OGR layer again and matches each OGR
 * feature to its loaded feature by FID. All methods share the layer's read pointer and log to the
 * inherited message list.
 */
using SYVELIO;
using OSGeo.OGR;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static MoRE.Vorverarbeitung.VV;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// Die Layerinformationen, nämlich Geometrietyp, Feldinfos, Metainfos usw.
    /// </summary>
    public class LayerInclKooSys : Protokollierung
    {
        private string _id_guid;
        private OSGeo.OGR.Layer _ogr_layer = null;
 
        private Dictionary<string, string> _metadaten = null;
        /// <summary>
        /// Keyed by field name. It holds the layer's OGR fields in OGR order followed by the extra
        /// "Feature ID" field, so it has one more entry than AnzahlFelder.
        /// </summary>
        private Dictionary<string, Feld> _felder = null;
        /// <summary>
        /// Keyed by a GUID created for each feature at load time, not by the OGR FID.
        /// </summary>
        private Dictionary<string, SYVELIOFeature> _features = null;
        private Koordinatensystem _koosystem = null;
        /// <summary>
        /// Number of real OGR fields, which does not include the added "Feature ID" field.
        /// </summary>
        private int _anzfelder;
        public LayerInclKooSys(string Id_Guid)
        {
            _id_guid = Id_Guid;
            _metadaten = new Dictionary<string, string>();
            _felder = new Dictionary<string, Feld>();
            _features = new Dictionary<string, SYVELIOFeature>();
            _koosystem = new Koordinatensystem();
        }

        public bool FilternNachFeldbereich(string id_guid_feldbereich)
        {
            return true;
        }
        /// <summary>
        /// Returns one INSERT per feature into geotab, attribute tag inserts for each feature, and
        /// two index scripts at the end. Feldinfos has to contain the keys
        /// "feldname_feature_bezeichner" and "feldname_feature_id"; "feldname_feature_nummer" may
        /// be missing.
        /// </summary>
        public List<string> Get_Scripte_WriteFeatureGeometries2PostGIS(SYVELIO.Datenbankfunktionen.postgres dbpg, Pggeomtabelle geotab, string id_upper_fuer_featureattribute, Dictionary<string, string> Feldinfos, Dictionary<string, Allgemein.tag> Zusatzattribute)
        {
            Meldungsliste.Add(new Protokollierung.Ereignis("Ü2", "Get_Scripte_WriteFeatureGeometries2PostGIS"));
            String Geom_feature = "";
            string script = "";
            List<string> scripte = new List<string>();


            int anzfeatures = 0;

            // Maps the stored OGR FID to feature so the OGR FID can pick the matching SYVELIOFeature.
            Dictionary<string, SYVELIOFeature> t = new Dictionary<string, SYVELIOFeature>();
            // If two loaded features have the same FID, the later one replaces the earlier one in
            // this map.
            foreach (SYVELIOFeature c in Features.Values.ToList())
            {
                t[c.Id] = c;
            }

            OSGeo.OGR.Feature feature;
            // Vom ersten Feature an lesen (die Flächenberechnung davor hat den Lesezeiger ans Ende gesetzt).
            OGR_Layer.ResetReading();
            // anzfeatures also counts features that are skipped further down.
            while ((feature = OGR_Layer.GetNextFeature()) != null)
            {
                Int64 fid = feature.GetFID();

                anzfeatures++;

                // Features without geometry are skipped, as the loader skipped such features.
                if (feature.GetGeometryRef() == null) continue;
                feature.GetGeometryRef().ExportToWkt(out Geom_feature);

                // OGR features with no loaded counterpart (for example, ones that had no geometry
                // at load time) produce no scripts.
                if (!t.TryGetValue(fid.ToString(), out SYVELIOFeature f)) continue;

                string bezeichner = "";
                string nummer = "";
                try
                {
                    // If the configured field name is missing or no attribute matches it, the
                    // exception is swallowed and the bezeichner stays empty. The same holds for
                    // the nummer below.
                    bezeichner = f.Featureattribute.Where(x => x.Value.Name == Feldinfos["feldname_feature_bezeichner"]).First().Value.Feldwert;
                }
                catch (Exception)
                {
                }
                try
                {
                    nummer = f.Featureattribute.Where(x => x.Value.Name == Feldinfos["feldname_feature_nummer"]).First().Value.Feldwert;
                }
                catch (Exception)
                {
                }
                // This lookup has no fallback: a missing "feldname_feature_id" key or an unmatched
                // field name throws out of the whole method.
                string featureid = f.Featureattribute.Where(x => x.Value.Name == Feldinfos["feldname_feature_id"]).First().Value.Feldwert;

                // Text values have their single quotes doubled. ST_MakeValid runs on the geometry
                // built with the layer's SRID before it is stored.
                script = "INSERT INTO  " + geotab.NameSchema + "." + geotab.NameTabelle + " (bezeichner, featureid,nummer, id_guid,geom) VALUES ('" + bezeichner?.Replace("'", "''") + "','" + featureid?.Replace("'", "''") + "','" + nummer?.Replace("'", "''") + "','" + f.Id_Guid + "', ST_MakeValid(ST_GeomFromText('" + Geom_feature + "', " + KooSys.SRID.ToString() + ")))";

                // Anything that is not already a multipolygon goes through the text conversion
                // below, so a single polygon is stored as a multipolygon.
                if (feature.GetGeometryRef().GetGeometryType().ToString() == "wkbMultiPolygon")
                {
                    scripte.Add(script);
                }
                else
                {
                    // Example: "'POLYGON ((0 0,1 0,1 1,0 0))'" becomes "...0 0)))'" in this step
                    // and "'MULTIPOLYGON (((0 0,1 0,1 1,0 0)))'" in the next. A WKT text without
                    // "))'" at its end or without "'POLYGON " at its start is left unchanged by
                    // these replacements.
                    script = script.Replace("))'", ")))'");
                    script = script.Replace("'POLYGON ", "'MULTIPOLYGON (");
                    scripte.Add(script);
                }

                Allgemein.tag tagtemp = null;

                //Zusatzangaben wie Punktanzahl
                foreach (KeyValuePair<string, Allgemein.tag> z in Zusatzattribute)
                {
                    tagtemp = z.Value;
                    // Extra attributes without "$" carry a fixed value. Each feature gets one such
                    // tag, linked by its nummer, with the name and value taken from the extra
                    // attribute's p2wert and p3wert.
                    if (!tagtemp.p3wert.Contains("$")) // PUNKTANZAHL, werden als wert geholt, jeder Featureanzahl, irgendein statische Wert (kein Feldname)
                    {
                        tagtemp = Allgemein.TagErstellen(4, 7, "", Guid.NewGuid().ToString(), id_upper_fuer_featureattribute, z.Value.p2wert, z.Value.p3wert);
                        tagtemp.p2name = "feldname_feature_nummer";
                        tagtemp.p2wert = nummer;
                        tagtemp.p3name = Feldinfos["feldname_feature_bezeichner"];
                        tagtemp.p3wert = bezeichner;

                        tagtemp.einheit = z.Value.einheit;
                        scripte.Add(tagtemp.get_InsertScriptFuerDatenpaketTags());
                    }
                }
                tagtemp = null;

                //Attribute die in Feldern stehen, z.B. Angebaut-Ja-Nein
                foreach (KeyValuePair<string, Feld> feld in f.Featureattribute)
                {
                    // One tag per field of each feature, linked by its featureid, which makes the
                    // number of tag inserts per feature at least equal to the number of fields in
                    // Felder.
                    tagtemp = Allgemein.TagErstellen(4, 7, "", feld.Value.Id_Guid, id_upper_fuer_featureattribute, feld.Value.Name, feld.Value.Feldwert);
                    tagtemp.p2name = "feldname_feature_id";
                    tagtemp.p2wert = featureid;
                    tagtemp.p3name = Feldinfos["feldname_feature_bezeichner"];
                    tagtemp.p3wert = bezeichner;
                    scripte.Add(tagtemp.get_InsertScriptFuerDatenpaketTags());

                    foreach (KeyValuePair<string, Allgemein.tag> z in Zusatzattribute)
                    {
                        tagtemp = z.Value;
                        // Example: an extra attribute with p3wert "$FLAECHE$/10000" matches the
                        // field FLAECHE. Its value replaces the placeholder, and the resulting
                        // text is passed on to the formula evaluation.
                        if (tagtemp.p3wert.Contains("$" + feld.Value.Name + "$"))  // Es soll aber ein anderer Attributname gesetzt werden,
                                                                            //daher wird einfach der Feldname mit enthaltene Feldwert ersetzt und daraus ein tag erstellt
                        {
                            string zusatzattribut = tagtemp.p3wert.Replace("$" + feld.Value.Name + "$", feld.Value.Feldwert);
                            try
                            {
                                // If the evaluation throws, the catch logs the failure and the
                                // substituted text is stored unchanged as the value.
                                zusatzattribut = Allgemein.Formelauswerten(zusatzattribut, out bool erfolg, out string meldung).ToString();
                                if (!erfolg)
                                {
                                    Meldungsliste.Add(new Protokollierung.Ereignis(true, "Ausdruck " + zusatzattribut + " konnte nicht als Formel ausgewertet werden" + "\r\n" + "Es wird davon ausgegangen, daß es sich um ein Textfeld handelt"));
                                }
                            }
                            catch
                            {
                                Meldungsliste.Add(new Protokollierung.Ereignis(true, "Ausdruck " + zusatzattribut + " konnte nicht als Formel ausgewertet werden" + "\r\n" + "Es wird davon ausgegangen, daß es sich um ein Textfeld handelt"));
                            }
                            tagtemp = Allgemein.TagErstellen(4, 7, "", Guid.NewGuid().ToString(), id_upper_fuer_featureattribute, z.Value.p2wert, zusatzattribut);
                            tagtemp.p2name = "feldname_feature_id";
                            tagtemp.p2wert = featureid;
                            tagtemp.p3name = Feldinfos["feldname_feature_bezeichner"];
                            tagtemp.p3wert = bezeichner;

                            tagtemp.einheit = z.Value.einheit;
                            scripte.Add(tagtemp.get_InsertScriptFuerDatenpaketTags());
                        }
                    }
                }

            } // Ende Schleife Features

            Meldungsliste.Add(new Protokollierung.Ereignis(false, "Anzahl der erstellten INSERT-Scripte für Tabelle " + geotab.NameTabelle + ":" + scripte.Count().ToString()));
            Meldungsliste.Add(new Protokollierung.Ereignis(false, "(Geometriefilter und Feldfilter sind bereits berücksichtigt (falls vorhanden)!"));
            // Leaves the read pointer at the first feature for the next reader of the layer.
            OGR_Layer.ResetReading();
            t.Clear();

            //Indizes 
            scripte.Add("CREATE INDEX IF NOT EXISTS vv_" + geotab.NameTabelle + "_idx ON " + geotab.NameSchema + "." + geotab.NameTabelle + " USING GIST(geom)");
            scripte.Add("CREATE INDEX IF NOT EXISTS vv_" + geotab.NameTabelle + "_idx_id ON " + geotab.NameSchema + "." + geotab.NameTabelle + " (id_guid)");

            return scripte;
        }
        /// <summary>
        /// Schreibt die Metadaten in eine Dictionary
        /// </summary>
        /// <returns></returns>
        internal bool Wandle_OGRMetadaten_2_LayerMetadaten()
        {
            // Clearing first lets the method run again; otherwise Dictionary.Add would throw on
            // the existing keys.
            _metadaten.Clear();
            _metadaten.Add("Geometrietyp", _ogr_layer.GetGeomType().ToString());
            _metadaten.Add("Koordinatensystem proj4", KooSys.Proj4Text.ToString());
            _metadaten.Add("Längeneinheit", _ogr_layer.GetSpatialRef().GetLinearUnitsName());

            _ereignisliste.Add(new Ereignis(false, "Metadaten hinzugefügt", false, true, 1));
            return true;
        }

        /// <summary>
        /// Adds a real-valued field (width 32, 3 decimal places) to the OGR layer if it is missing,
        /// and writes each feature's geometry area into it. Any failure returns false after logging
        /// it and showing a message.
        /// </summary>
        internal bool pgFuegeFlächenFeldHinzu(string FlächenFeldName)
        { 
            // Feld in OGR_Layer das parallel zum PostGIS hinzu,
            // damit der Speicher (für Tableview,.. ) angepasst ist,
            // nachträgliche Änderungen nach write PostGIS werden nicht mehr gemacht!

            // FeldDefinition
            FieldDefn fielddef = new FieldDefn(FlächenFeldName, FieldType.OFTReal);
            fielddef.SetWidth(32);
            fielddef.SetPrecision(3);

            // The field name is matched exactly; an existing field is reused and its values are
            // overwritten.
            if (OGR_Layer.FindFieldIndex(FlächenFeldName, 1) >= 0)
            {
                _ereignisliste.Add(new Ereignis(false, "Feld '" + FlächenFeldName + "' existiert bereits, Werte werden überschrieben.", false, true, 1));

            }
            else
            {
                try
                {
                    OGR_Layer.CreateField(fielddef, 1);
                }
                catch (Exception ex)
                {
                    _ereignisliste.Add(new Ereignis(true, "Fehler beim Erzeugen des Feldes '" + FlächenFeldName + "', das bei jedem Shapefile automatisch erstellt wird.\r\n" + ex, true, true, 1));
                    MeldungsFenster.Zeigen("Fehler beim Erzeugen des Feldes '" + FlächenFeldName + "', das bei jedem Shapefile automatisch erstellt wird.\r\n" + ex);
                    return false;
                }
            }


            OSGeo.OGR.Feature feature;
            double Area = 0;

            //In den OGR_Layer die Flächen einfügen.
            //Vorteil ist das der EXPORT für SHAPE ohne weiteres angewendet werden kann.
            while ((feature = OGR_Layer.GetNextFeature()) != null)
            {

                Geometry featuregeom = feature.GetGeometryRef();

                // Features without geometry keep their previous field value.
                if (featuregeom != null)
                {
                    try
                    {
                        Area = feature.GetGeometryRef().GetArea();
                        feature.SetField(FlächenFeldName, Area);
                        // SetFeature is needed to write the changed value back into the layer;
                        // SetField alone changes only this feature object.
                        OGR_Layer.SetFeature(feature);
                    }

                    catch (Exception ex)
                    {
                        _ereignisliste.Add(new Ereignis(true, "Fehler beim Befüllen des Feldes '" + FlächenFeldName + "', das bei jedem Shapefile automatisch erstellt wird.\r\n" + ex, true, true, 1));
                        MeldungsFenster.Zeigen("Fehler beim Befüllen des Feldes '" + FlächenFeldName + "', das bei jedem Shapefile automatisch erstellt wird.\r\n" + ex);
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Läd die FeldNamen und FeldTypen in ein Dictionary.
        /// </summary>
        internal void Get_OGRLayerFelder()
        {
            OSGeo.OGR.FeatureDefn featureDef = OGR_Layer.GetLayerDefn();
            // Dictionary.Add throws if two OGR fields have the same name.
            _anzfelder = featureDef.GetFieldCount();
            Feld f;
            OSGeo.OGR.Feature feature;
            for (int i = 0; i < _anzfelder; i++)
            {
                f = new Feld(featureDef.GetFieldDefn(i).GetName(), featureDef.GetFieldDefn(i).GetTypeName(), featureDef.GetFieldDefn(i).GetWidth());
                _felder.Add(featureDef.GetFieldDefn(i).GetName(), f);
            }
            feature = OGR_Layer.GetNextFeature();
            // The extra field is added last, so its position is AnzahlFelder and it has no OGR
            // field index.
            f = new Feld("Feature ID", "string", 120);
            _felder.Add("Feature ID", f);
        }

        internal void Get_OGRLayerFeatures_mit_OGRSachUndGeometriedaten()
        {
            // Get_OGRLayerFelder reads one feature, so the pointer is reset to make sure loading
            // starts with the first feature.
            OGR_Layer.ResetReading();
            OSGeo.OGR.Feature feature;

            while ((feature = OGR_Layer.GetNextFeature()) != null)
            {
                OSGeo.OGR.Geometry geo = feature.GetGeometryRef();
                // Features without geometry are not loaded at all and therefore never get a GUID
                // or attributes.
                if (geo != null)
                {
                    SYVELIOFeature f = new SYVELIOFeature();
                    f.Id_Guid = Guid.NewGuid().ToString();
                    f.Id_Guid_Layer = _id_guid;
                    f.Featureattribute = new Dictionary<string, Feld>();
                    f.Id_FeldName = "Feature ID";
                    // The OGR FID, as a string, is what the geometry export uses to find this
                    // feature again.
                    f.Id = feature.GetFID().ToString(); // FID im bzw. für shape ist unvollständig geworden, daher ein eigenes Feld eingeführt
                    f.Geometrie = feature.GetGeometryRef();

                    int i = 0;
                    string id_guid = "";
                    // i is the OGR field index. This relies on Felder.Values listing the fields in
                    // the order they were added, which puts the "Feature ID" field last, where its
                    // value comes from the FID instead of an OGR field.
                    foreach (Feld ff in Felder.Values)
                    {
                        id_guid = Guid.NewGuid().ToString();

                        if (ff.Name == "Feature ID")
                        {
                            f.Featureattribute.Add(id_guid, new Feld(f.Id_Guid, id_guid, "Feature ID", f.Id));
                        }
                        else
                            f.Featureattribute.Add(id_guid, new Feld(f.Id_Guid, id_guid, ff.Name, feature.GetFieldAsString(i)));

                        i++;


                    }

                    _features.Add(f.Id_Guid, f);
                }

            }
        }

        internal List<string> Get_Scripte_GetLayerExtent(SYVELIO.Datenbankfunktionen.mdb mdb, SYVELIO.Datenbankfunktionen.postgres dbpg, Vektor_Importdatei impdatv)
        {

            impdatv.Tagliste.Clear();
            List<string> scripte = new List<string>();

            // The SQL template is read from the general parameters, and its PH01 placeholder is
            // replaced by this layer's GUID.
            string script = mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdateien > shape > Layerausdehnung"]["Wert"].Replace("PH01", _id_guid.ToString());

            // A failed query returns an empty list, and the tag list has already been cleared.
            if (!dbpg.Abfrage("AusdehnungErmittelnUndInMetadatenEinfügen", script, "XMIN_Layer"))
            {
                return scripte;
            }

            // Only the first result row is used, and its four extent values become double tags
            // attached to the layer.
            Dictionary<string, string> ausdehnung = dbpg.AbfragenDict["AusdehnungErmittelnUndInMetadatenEinfügen"].Values.First();
            impdatv.Tagliste.Add(Allgemein.TagErstellen(3, 3, "double", Guid.NewGuid().ToString(), _id_guid, "XMin", ausdehnung["xmin_layer"]));
            impdatv.Tagliste.Add(Allgemein.TagErstellen(3, 3, "double", Guid.NewGuid().ToString(), _id_guid, "XMax", ausdehnung["xmax_layer"]));
            impdatv.Tagliste.Add(Allgemein.TagErstellen(3, 3, "double", Guid.NewGuid().ToString(), _id_guid, "YMin", ausdehnung["ymin_layer"]));
            impdatv.Tagliste.Add(Allgemein.TagErstellen(3, 3, "double", Guid.NewGuid().ToString(), _id_guid, "YMax", ausdehnung["ymax_layer"]));
            foreach (Allgemein.tag ta in impdatv.Tagliste)
            {
                scripte.Add(ta.get_InsertScriptFuerDatenpaketTags());
            }

            return scripte;
        }

        internal string Get_Script_GetAndWriteFeatureGeometriesValidity(SYVELIO.Datenbankfunktionen.mdb mdb, SYVELIO.Datenbankfunktionen.postgres dbpg, Vektor_Importdatei impdatv)
        {
            string updatescript = mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Vektorgeometrien > GültigkeitsUpdate"]["Wert"].Replace("PH01", _id_guid);

            if (dbpg.Abfrage("HoleUpdateScript", updatescript, "id_guid"))
            {
                return dbpg.AbfragenDict["HoleUpdateScript"].Values.First()["todo"];
            }
            else
            {
                return null;
            }
        }

        public string Id_Guid { get => _id_guid; set => _id_guid = value; }
        public OSGeo.OGR.Layer OGR_Layer { get => _ogr_layer; set => _ogr_layer = value; }
        public Dictionary<string, string> Metadaten { get => _metadaten; set => _metadaten = value; }
        public Dictionary<string, SYVELIOFeature> Features { get => _features; set => _features = value; }
        public Dictionary<string, Feld> Felder { get => _felder; set => _felder = value; }
        public int AnzahlFelder { get => _anzfelder; internal set => _anzfelder = value; }
        public Koordinatensystem KooSys { get => _koosystem; internal set => _koosystem = value; }
    }
}
