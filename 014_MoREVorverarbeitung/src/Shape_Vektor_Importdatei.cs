/*
 * Imports a shapefile through GDAL/OGR into the preprocessing database and derives filtered,
 * optionally reprojected subsets from it. Öffnen reads every layer of the file into
 * LayerInclKooSys objects kept in the shared layer list. It then turns layers, metadata, fields,
 * features and attributes into INSERT scripts for tags, plus UPDATE scripts that carry the first
 * layer's projection. SubsetsErzeugen reads an import package definition and calls Öffnen itself.
 * It narrows the chosen layer with attribute and rectangle filters, stores the result as a new
 * vector data package, transforms it when requested, registers the package and logs each step as a
 * tag. SQL templates come from the MDB parameter table with placeholders replaced by GUIDs, and
 * Schliessen closes both connections and writes the text and HTML logs.
 */
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using static SYVELIO.Protokollierung;
using OSGeo.OGR;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using static MoRE.Vorverarbeitung.VV;

namespace MoRE.Vorverarbeitung
{
    public class Shape_Vektor_Importdatei : Vektor_Importdatei
    {
        #region private Felder

        /// <summary>
        /// Filled by Öffnen, which only appends and never clears, and exposed unchanged through the
        /// Layer property.
        /// </summary>
        private List<LayerInclKooSys> _layerliste = new List<LayerInclKooSys>();
        private HtmlProtokollierung _htmlprot = new HtmlProtokollierung();
        #endregion

        /// <summary>
        /// MDB and Dbpg are assigned before ImportPaket is built, because the Importpaket_Vektor
        /// constructor receives both, together with this instance.
        /// </summary>
        public Shape_Vektor_Importdatei(mdb mdbe, postgres dbpg) : base(mdbe, dbpg)
        {
            MDB = mdbe;
            Dbpg = dbpg;
            Tagliste = new List<Allgemein.tag>();
            ImportPaket = new Importpaket_Vektor(Dbpg, MDB, this);
        }

        internal class zeilespalte
        {
            internal zeilespalte(string z, int sp)
            {
                zeile = z;
                spalte = sp;
            }

            public string zeile { get; set; }
            public int spalte { get; set; }
        }

        #region Methoden

        /// <summary>
        /// Returns the tag scripts built from all layers, or an empty list if OGR cannot be
        /// registered or the file cannot be opened. SubsetsErzeugen treats an empty list as
        /// failure. The scripts are only returned here; executing them is left to the caller.
        /// </summary>
        public List<string> Öffnen()
        {
            Driver currentDriver;
            try
            {
                // If registering the OGR drivers throws, the user sees a message box with the
                // exception, and the method returns an empty list instead of rethrowing.
                Ogr.RegisterAll();
            }
            catch (Exception e)
            {
                MeldungsFenster.Zeigen("Ogr-Funktionen sind nur im 64-bit-Modus verfügbar!\r\n" + e); return (new List<string>());
            }
            currentDriver = Ogr.GetDriverByName("ESRI Shapefile");
            // The second argument 1 opens the data source for update, not read-only. A null
            // result, for a missing or unreadable file, ends the method with an empty list.
            DataSource ds = Ogr.Open(Datei.FullName, 1);
            if (ds == null) return (new List<string>());
            LayerInclKooSys singleLayer;
            for (int ebenenzähler = 0; ebenenzähler < ds.GetLayerCount(); ebenenzähler++)
            {
                // Each layer gets a fresh GUID. Its tags and its features' tags refer to this
                // GUID.
                singleLayer = new LayerInclKooSys(Guid.NewGuid().ToString());
                singleLayer.OGR_Layer = ds.GetLayerByIndex(ebenenzähler);
                // The spatial reference is set before the fields, features and metadata are read,
                // so that everything derived afterwards can use the layer's coordinate system.
                singleLayer.KooSys.SpatialRef = singleLayer.OGR_Layer.GetSpatialRef(); ;
                singleLayer.Get_OGRLayerFelder();
                singleLayer.Get_OGRLayerFeatures_mit_OGRSachUndGeometriedaten();
                singleLayer.Wandle_OGRMetadaten_2_LayerMetadaten();
                _layerliste.Add(singleLayer);
            }
            return Wandle_OGRFeatures_2_TagScripteSachdaten();
        }

        public Pggeomtabelle Layergeometrien2geom(Pggeomtabelle geotab, int srid)
        {
            return geotab;
        }

        /// <summary>
        /// Builds one INSERT script per tag in a fixed nesting for every layer in the list,
        /// including layers added by earlier calls to Öffnen. The nesting runs from the layer name,
        /// to metadata entries and fields, to features, and under each feature to its attribute
        /// values. The first two numeric arguments of TagErstellen differ per kind of record: (2,4)
        /// for the layer name, (3,3) for metadata, (3,5) for fields, (3,6) for features and (4,7)
        /// for attribute values.
        /// </summary>
        private List<string> Wandle_OGRFeatures_2_TagScripteSachdaten()
        {
            List<string> tagScripte = new List<string>();

            Allgemein.tag neuerTag;

            foreach (LayerInclKooSys l in this.Layer)
            {
                // The layer tag takes the layer's GUID and the file's ID_Guid. The metadata, field
                // and feature tags below pass the layer's GUID in the same position as the file's
                // ID_Guid here, and attribute tags pass their feature's GUID there. This is how
                // the records are linked.
                neuerTag = Allgemein.TagErstellen(2, 4, "", l.Id_Guid, this.ID_Guid, "Name", l.OGR_Layer.GetName());
                tagScripte.Add(neuerTag.get_InsertScriptFuerDatenpaketTags());
                foreach (KeyValuePair<string, string> md in l.Metadaten)
                {
                    neuerTag = Allgemein.TagErstellen(3, 3, "", Guid.NewGuid().ToString(), l.Id_Guid, md.Key, md.Value);
                    tagScripte.Add(neuerTag.get_InsertScriptFuerDatenpaketTags());
                }

                // Besides the scripts, each layer's metadata is added as a table to the HTML log,
                // which Schliessen later writes to disk.
                HtmlProt.BodyElemente.Append(HtmlProtokollierung.Erstelle_Tabelle("Layer " + l.OGR_Layer.GetName(), l.Metadaten, Prot.Protokolldatei.DirectoryName));

                foreach (KeyValuePair<string, Feld> f in l.Felder)
                {
                    neuerTag = Allgemein.TagErstellen(3, 5, f.Value.Datentyp, Guid.NewGuid().ToString(), l.Id_Guid, f.Value.Name, "");
                    tagScripte.Add(neuerTag.get_InsertScriptFuerDatenpaketTags());
                }

                foreach (KeyValuePair<string, SYVELIOFeature> f in l.Features)
                {
                    neuerTag = Allgemein.TagErstellen(3, 6, "", f.Value.Id_Guid, f.Value.Id_Guid_Layer, f.Value.Id_FeldName, f.Value.Id);
                    tagScripte.Add(neuerTag.get_InsertScriptFuerDatenpaketTags());
                    foreach (KeyValuePair<string, Feld> ftf in f.Value.Featureattribute)
                    {
                        neuerTag = Allgemein.TagErstellen(4, 7, "", ftf.Value.Id_Guid, f.Value.Id_Guid, ftf.Value.Name, ftf.Value.Feldwert);
                        tagScripte.Add(neuerTag.get_InsertScriptFuerDatenpaketTags());
                    }
                }
            }
            // The projection of the first layer stands for the whole file. Single quotes in the
            // Proj4 text are doubled so the text stays one SQL string literal, and null becomes an
            // empty string. If the data source has no layers, First throws here.
            tagScripte.Add("UPDATE vv_daten.t_imp_dateien SET quell_spatialref_proj4 = '" + (this.Layer.First().KooSys.Proj4Text ?? "").Replace("'", "''") + "' WHERE Id_guid = '" + this.ID_Guid + "'");

            if (SYVELIO.Allgemein.NVL(this.Layer.First().KooSys.SRID.ToString(), "") != "")
            {
                tagScripte.Add("UPDATE vv_daten.t_imp_dateien SET srid = '" + this.Layer.First().KooSys.SRID.ToString() + "' WHERE id_guid = '" + this.ID_Guid + "' ");
            }

            // Adds the scripts that link the file to its coordinate system definition, creating
            // that definition when it does not yet exist. These come from the first layer's SRID
            // and Proj4 text.
            tagScripte.AddRange(this.Layer.First().KooSys.VerknüpfenUndDefinitionNeuAnlegenWennNichtExistent(this.ID_Guid, MDB, Dbpg, "Proj4Text", this.Layer.First().KooSys.SRID.ToString(), this.Layer.First().KooSys.Proj4Text));
            return tagScripte;
        }





        /// <summary>
        /// Nothing is deleted here. The parameter template, with PH01 replaced by the file's GUID,
        /// is run as a query whose rows each hold a ready delete statement in column "loeschen".
        /// Those statements are appended to Scripte for later execution. If the query fails,
        /// Scripte stays unchanged.
        /// </summary>
        public void Get_Scripte_Löschung_Unterstruktur_Ebenen_2_3_4_und_tt_vektor_geom()
        {
            string sql_unterstruktur_löschen = MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdateien > lösche Unterstruktur"]["Wert"].Replace("PH01", this.ID_Guid.ToString());
            if (!Dbpg.Abfrage("UnterstrukturLöschen", sql_unterstruktur_löschen, "id")) return;
            foreach (Dictionary<string, string> d in Dbpg.AbfragenDict["UnterstrukturLöschen"].Values)
            {
                Scripte.Add(d["loeschen"]);
            }
        }

        /// <summary>
        /// Rebuilds the target table as a full copy of the source table, leaving the source table
        /// untouched. Only rows whose geometry fails ST_IsValid are then replaced by ST_MakeValid
        /// output. The update matches copied rows to repaired geometries through the wert column.
        /// </summary>
        internal Pggeomtabelle MakeValid(Pggeomtabelle ZuValidierendeGeometrietabelle, Pggeomtabelle ValidierteGeoTabelle)
        {
            List<string> sqlBefehle = new List<string>();
            string tablname = ValidierteGeoTabelle.NameSchema + "." + ValidierteGeoTabelle.NameTabelle;
            sqlBefehle.Add("DROP TABLE IF EXISTS " + tablname);
            sqlBefehle.Add("CREATE TABLE " + tablname + " AS TABLE " + ZuValidierendeGeometrietabelle.NameSchema + "." + ZuValidierendeGeometrietabelle.NameTabelle);

            sqlBefehle.Add($"UPDATE {tablname} av  SET geom = subquery.validiert  FROM   (  	SELECT ST_MakeValid(a.geom) AS validiert, wert  	FROM {tablname} a  	WHERE ST_IsValid(a.geom) = false  ) AS subquery  WHERE av.wert=subquery.wert ");

            Dbpg.ScripteAusführen(sqlBefehle);
            sqlBefehle.Clear();
            return ValidierteGeoTabelle;
        }

        /// <summary>
        /// Runs the parameter template for carrying layer attributes over to element attributes,
        /// with every PH01 replaced by the file's GUID. On failure it marks the protocol as failed,
        /// copies the database messages into it and returns false.
        /// </summary>
        public bool ÜbertrageLayerattributeAufElementattribute()
        {
            Console.WriteLine(this.ID_Guid);
            string sql = MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdateien > shape > Übernahme Attribute"]["Wert"];
            sql = Regex.Replace(sql, "PH01", this.ID_Guid);
            if (!Dbpg.ScriptAusführen(sql))
            {
                Prot.Status = false;
                Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                return Prot.Status;
            }
            return true;
        }

        /// <summary>
        /// Ein Subset=Ausschnitt=Teilmenge (Kopie) wird als neues Datenpaket in das Schema des Projekts kopiert 
        /// Dazu werden mehrere Schritte ausgeführt:
        ///     1. Die INPUT-Datei wird geöffnet
        ///     2. Wenn datenfilter bzw. Geofilter definiert sind, dann wird der dadurch reduzierte Inhalt in ein Repository für Subsets kopiert. Das Subset stammt daher immer aus der INPUT-Datei.
        ///         Außerdem werden die Meta-Informationen (die  Art der Filterung) gespeichert
        ///     3. Wenn Null ist oder =dasselbe wie die Quellprojektion, dann wird Keine transformation ausgeführt, sondern der reduzierte Inhalt gleich weiterverarbeitet
        ///     4. Wenn Transformation/Verschiebung angegeben, dann wird diese ausgeführt. Die Funktion liefert bei der Transformation ein erg (ein Datenpaket). Der Inhalt ist die gefilterte und tranformierte Feature[].
        ///     5. Bei der Transformation wird kein Filter angewendet, der schon im 2. Schritt angewendet wurde, aber die Quelle des erg ist die jeweils vorher ausgeführte Filterung und anschl Transformation. 
        /// </summary>
        public bool SubsetsErzeugen(string SubSetBezeichner, string id_guid_exportpaket)
        {
            // The subset package is created first, under the import package's GUID and with this
            // file's SRID, because every tag written below is attached to its Id_Guid.
            Vektor_Datenpaket_NEU erg = new Vektor_Datenpaket_NEU(SubSetBezeichner, null, ImportPaket.id_guid_importpaket, Dbpg, MDB, SRID, true);
            Prot.Meldungsliste.Add(new Ereignis("Ü1", "SubsetsErzeugen(\"" + id_guid_exportpaket + "\")"));
            if (!this.ImportPaket.Lesen(this, id_guid_exportpaket)) return false;
            if (this.Öffnen().Count == 0) return false;
            // Last throws if no opened layer carries the layer name stored in the import package,
            // so a renamed layer stops the subset with an exception. Because Öffnen appends to the
            // layer list, the last match by name, the one just opened, is the one used.
            int idx_lyr = this.Layer.IndexOf(this.Layer.Where(x => x.OGR_Layer.GetName() == this.ImportPaket.layername).Last());
            // The attribute filter is an OGR SQL WHERE clause. An empty or blank value skips
            // filtering, and every feature goes on to the rectangle filter.
            string feldbereichSql = this.ImportPaket.feldbereich_sql;
            if (SYVELIO.Allgemein.NVL(feldbereichSql, "").Trim() != "")
            {
                Prot.Meldungsliste.Add(new Ereignis("Anzahl der Features im Original-Layer:     " + this.Layer[idx_lyr].OGR_Layer.GetFeatureCount(1).ToString()));
                int fccount;

                try
                {
                    // OGR keeps this filter on the layer, so the rectangle filter, the counts and
                    // VektorImport2geom below all see only the matching features.
                    this.Layer[idx_lyr].OGR_Layer.SetAttributeFilter(feldbereichSql);
                }
                catch (Exception e)
                {
                    Prot.Meldungsliste.Add(new Ereignis(true, "Der Feature-Filter\r\n      " + this.ImportPaket.feldbereich_sql + "\r\nkonnte nicht angewendet werden!\r\nBitte SQL überprüfen!"));
                    Prot.Meldungsliste.Add(new Ereignis(true, e.ToString()));
                    return false;
                }


                Prot.Meldungsliste.Add(new Ereignis("Feature-Filter wird angewendet:             " + (feldbereichSql)));
                // GetFeatureCount with force set to 1 makes OGR count the features even when that
                // requires a full scan.
                fccount = Convert.ToInt32(this.Layer[idx_lyr].OGR_Layer.GetFeatureCount(1));
                Prot.Meldungsliste.Add(new Ereignis("Anzahl der Features im gefilterten Layer:   " + fccount.ToString()));
                fccount = Convert.ToInt32(this.Layer[idx_lyr].OGR_Layer.GetFeatureCount(1));

                // A filter that matches nothing stops the subset before any data or tags for the
                // filter are written.
                if (fccount == 0)
                {
                    Prot.Meldungsliste.Add(new Ereignis(true, "Feature-Filter hat 0 Features ausgegeben!\r\nPrüfen Sie den Wertebereich!"));
                    return false;
                }

                Allgemein.tag t = Allgemein.TagErstellen(1, 10, "", Guid.NewGuid().ToString(), erg.Id_Guid, "Methode", "Filter Featureattribute");
                t.sortierung = 2; t.p2name = "Filtername"; t.p2wert = this.ImportPaket.feldbereich_name; t.p3name = "Filterdefinition"; t.p3wert = feldbereichSql;
                t.get_InsertScriptFuerDatenpaketTags();
                // Records the attribute filter as a tag with sortierung 2, holding the filter's
                // name and its SQL.
                Dbpg.ScriptAusführen(t.get_InsertScriptFuerDatenpaketTags());
            }
            else
            {
                Prot.Meldungsliste.Add(new Ereignis(true, "Es wurde kein Feature-Filter angewendet.\r\nAlle Elemente werden weiterverarbeitet..."));
            }

            // A rectangle filter is applied only when the package names a geo range. It acts on
            // top of any attribute filter already set.
            if (SYVELIO.Allgemein.NVL(this.ImportPaket.geobereich_kurzname, "").Trim() != "")
            {
                Prot.Meldungsliste.Add(new Ereignis("Anzahl der Features im Feature-gefilterten-Layer:     " + this.Layer[idx_lyr].OGR_Layer.GetFeatureCount(1).ToString()));
                Envelope ex = new Envelope();

                this.Layer[idx_lyr].OGR_Layer.GetExtent(ex, 1);

                Prot.Meldungsliste.Add(new Ereignis("Umrechteck des Layers (Original oder Featuregefiltert??): \r\nMinX:  " + ex.MinX.ToString() + "\r\nMaxX:  " + ex.MaxX.ToString() + "\r\nMinY:  " + ex.MinY.ToString() + "\r\nMaxY:  " + ex.MaxY.ToString()));
                Prot.Meldungsliste.Add(new Ereignis("neues Umrechteck: \r\nMinX:  " + this.ImportPaket._von_rechts.ToString() + "\r\nMaxX:  " + this.ImportPaket._bis_rechts.ToString() + "\r\nMinY:  " + this.ImportPaket._von_hoch.ToString() + "\r\nMaxY:  " + this.ImportPaket._bis_hoch.ToString()));

                // SetSpatialFilterRect takes minX, minY, maxX, maxY, so the _rechts values are the
                // X bounds and the _hoch values are the Y bounds.
                this.Layer[idx_lyr].OGR_Layer.SetSpatialFilterRect(this.ImportPaket._von_rechts, this.ImportPaket._von_hoch, this.ImportPaket._bis_rechts, this.ImportPaket._bis_hoch);

                Prot.Meldungsliste.Add(new Ereignis("Geometrie-Filter wird angewendet:                     " + (this.ImportPaket.geobereich_kurzname)));
                int fccount = Convert.ToInt32(this.Layer[idx_lyr].OGR_Layer.GetFeatureCount(1));
                Prot.Meldungsliste.Add(new Ereignis("Anzahl der Features im Geometrie-gefilterten Layer:   " + fccount.ToString()));
                if (fccount == 0)
                {
                    Prot.Meldungsliste.Add(new Ereignis(true, "Geometrie-Filter hat 0 Features ausgegeben!\r\nPrüfen Sie den Wertebereich!"));
                    return false;
                }
                Allgemein.tag t = Allgemein.TagErstellen(1, 10, "", Guid.NewGuid().ToString(), erg.Id_Guid, "Methode", "Filter Raumbereich");
                // The stored definition lists Y before X. With _von_rechts 500000, _von_hoch
                // 5400000, _bis_rechts 510000 and _bis_hoch 5410000, it reads "5400000 500000
                // 5410000 510000".
                t.sortierung = 2; t.p2name = "Bereichsname"; t.p2wert = this.ImportPaket.geobereich_name; t.p3name = "Bereichsdefinition"; t.p3wert = this.ImportPaket._von_hoch.ToString() + " " + this.ImportPaket._von_rechts.ToString() + " " + this.ImportPaket._bis_hoch.ToString() + " " + this.ImportPaket._bis_rechts.ToString();
                t.get_InsertScriptFuerDatenpaketTags();
                Dbpg.ScriptAusführen(t.get_InsertScriptFuerDatenpaketTags());
            }

            // Writes the features that pass both filters into the storage of the subset package,
            // using its current stack number. On failure the package's own messages are copied
            // into this protocol.
            if (!erg.VektorImport2geom(erg.NummerImStapel, this.ImportPaket, this.Layer[idx_lyr]))
            {
                Prot.Meldungsliste.AddRange(erg.Prot.Meldungsliste); return false;
            }
            Allgemein.tag t1 = Allgemein.TagErstellen(1, 10, "", Guid.NewGuid().ToString(), erg.Id_Guid, "Methode", "Lesen shapedatei");
            t1.sortierung = 1; t1.p2name = "Dateiname"; t1.p2wert = this.Datei.FullName; t1.p3name = "Layername"; t1.p3wert = this.ImportPaket.layername;
            t1.p3wert = this.ImportPaket.layername;
            t1.get_InsertScriptFuerDatenpaketTags();
            Dbpg.ScriptAusführen(t1.get_InsertScriptFuerDatenpaketTags());

            // The stack number is raised before the name suffix is built. For layer index 0 and a
            // stack number of 1 before this line, the transformed package gets the suffix
            // "_0_2_trans".
            erg.NummerImStapel++;
            Vektor_Datenpaket_NEU ergt = null;

            string bs = "_" + idx_lyr.ToString() + "_" + erg.NummerImStapel.ToString() + "_trans";
            if (!this.ImportPaket.get_Transformation_ja_oder_nein())
            {
                Prot.Meldungsliste.Add(new Ereignis(false, "Quell- und Ziel-Koordinatensystem sind identisch.\r\nEs wird keine Transformation ausgeführt.", true, true, 1));
            }
            else
            {
                // A target SRID of zero or less skips creating the transformed package and calling
                // Transformation. The transformation tag below is still written.
                if (this.ImportPaket.srid_ziel > 0)
                {


                    try
                    {
                        // The transformed package is built under erg's GUID and in the target
                        // SRID. Erg.Transformation then fills it from erg.
                        ergt = new Vektor_Datenpaket_NEU(this.ImportPaket.geobereich_kurzname + this.ImportPaket.layername + bs, null, erg.Id_Guid, Dbpg, MDB, this.ImportPaket.srid_ziel, true);
                        ergt.Index = erg.NummerImStapel;
                    }
                    catch (Exception e)
                    { Prot.Meldungsliste.Add(new Ereignis(true, "Fehler beim Erstellen der Ziel-Rastertabellen zur Speicherung der Trafo-Ergebnisse\r\n" + e, true, true, 1)); return false; }

                    if (!erg.Transformation(ergt, ImportPaket.srid_quelle, this.ImportPaket.srid_ziel))
                    { Prot.Meldungsliste.AddRange(erg.Prot.Meldungsliste); return false; }

                }

                Allgemein.tag t = Allgemein.TagErstellen(1, 10, "", Guid.NewGuid().ToString(), erg.Id_Guid, "Methode", "Transformation");
                // Records source and target SRID for every requested transformation.
                t.sortierung = 1; t.sortierung = 10; t.p2name = "srid Quelle"; t.p2wert = this.ImportPaket.srid_quelle.ToString(); t.p3name = "srid Ziel"; t.p3wert = this.ImportPaket.srid_ziel.ToString();
                t.get_InsertScriptFuerDatenpaketTags();
                Dbpg.ScriptAusführen(t.get_InsertScriptFuerDatenpaketTags());

            }
            // Copies the field attributes of the original layer, identified by the package's layer
            // GUID, onto the new subset. A failure here is only logged and does not stop the
            // method.
            string sql = MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdatenpaket > Kopiere Attribute nach Subset"]["Wert"];
            sql = sql.Replace("PH_ID_UPPER_NEU", erg.Id_Guid);

            sql = sql.Replace("PH_ID_GUID_LAYER_ALT", this.ImportPaket.id_guid_layer);
            if (!Dbpg.ScriptAusführen(sql))
            {

                Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                Prot.Meldungsliste.Add(new Ereignis(true, "Fehler beim Kopieren der Feldattribute vom Original-Layer in das neue Datenpaket", true, true, 1));
            }

            List<Ereignis> evListe;
            // Registers the subset as a new data package of kind "v" in the final SRID under the
            // output path, linked to the import package. The method returns true only when this
            // step and the INSERT scripts that follow both succeed.
            if (Allgemein.t_datenpakete_neuerDS_und_t_datenpakete_abfolge_neueVerknüpfung(this.ImportPaket.bezeichner, "v", this.ImportPaket.get_SRID_final().ToString(), Ausgabepfad, new List<string>() { erg.Id_Guid }, new List<string>() { this.ImportPaket.id_guid_importpaket }, MDB, Dbpg, out evListe))
            {
                List<string> insertScripte;
                insertScripte = new List<string>();
                foreach (KeyValuePair<string, Allgemein.Tabelle_oder_Datei> k in erg.Datenformate)
                {
                    // The logged script is fetched before set_tabellen_sql. The one that is
                    // executed is fetched after it.
                    Prot.Meldungsliste.Add(new Ereignis(false, k.Key + "\r\n  " + k.Value.get_INSERT_Script()));
                    k.Value.set_tabellen_sql();
                    insertScripte.Add(k.Value.get_INSERT_Script());
                }
                if (!Dbpg.ScripteAusführen(insertScripte))
                {
                    Prot.Meldungsliste.Add(new Ereignis(true, "3915 - Fehler Ausführen von Scripte (zB " + insertScripte.Last() + "/Layer " + idx_lyr.ToString()));
                    Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                    return false;
                }
                return true;
            }
            else
            {
                Prot.Meldungsliste.Add(new Ereignis(true, "3998 - Fehler bei t_datenpakete_neuerDS_und_t_datenpakete_abfolge_neueVerknüpfung/Layer " + idx_lyr.ToString()));
                Prot.Meldungsliste.AddRange(evListe);
                return false;
            }
        }

        /// <summary>
        /// Both database connections are closed before the protocols are written, and the messages
        /// left in Dbpg are added first. The HTML log goes next to the protocol file, named after
        /// Bezeichner without spaces, so "Import Datei 1" gives "ImportDatei1.html".
        /// </summary>
        public void Schliessen()
        {
            MDB.VerbSchliessen();
            Dbpg.VerbSchliessen();
            Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
            Prot.Schreibe();
            HtmlProt.SchreibeInDatei(Prot.Protokolldatei.DirectoryName + "\\" + Bezeichner.Replace(" ", "") + ".html");
        }

        #endregion Methoden
        #region Properties

        /// <summary>
        /// Returns the live list rather than a copy, so changes made by callers affect the layers
        /// that the tag scripts and SubsetsErzeugen work on.
        /// </summary>
        public List<LayerInclKooSys> Layer
        {
            get
            {
                return _layerliste;
            }
        }

        public Pggeomtabelle PGGeometrietabelle { get { return _pggeometrietabelle; } set { _pggeometrietabelle = value; } }
        private Pggeomtabelle _pggeometrietabelle = new Pggeomtabelle("tt_vektor_geom_ACHTUNGHIERFEHLTEINEIDGUID");
        #endregion


    }
}
