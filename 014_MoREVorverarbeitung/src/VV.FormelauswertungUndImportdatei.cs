/*
 * Recomputes a stored formula for each feature of one result and writes the values and the
 * formula's units back to the database, and it also opens GDAL warp jobs and loads import-file
 * records. Ergebnis_Formelauswertung fills each feature's copy of the formula with that feature's
 * attribute values and one statistic, evaluates it, and runs all UPDATEs as one batch. A second
 * batch then replaces the tags for the result: it fills the same formula with units instead of
 * values. SqlText doubles quotes wherever ids or text go into SQL strings. Importdatei reads a
 * file record by id and must be loaded before RasterVektor_DimensionskanäleBezeichnen, which
 * checks its status and hands the file to a raster or vector reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MoRE.Vorverarbeitung
{
    public partial class VV
    {
        /// <summary>
        /// Berechnet die Formel für jedes vorhande Feature neu
        /// </summary>
        public bool Ergebnis_Formelauswertung(string id_guid_ergebnis, List<SYVELIO.Protokollierung.Ereignis> meldliste1, out List<SYVELIO.Protokollierung.Ereignis> meldliste2)
        {
            // Collects one UPDATE per feature, so nothing is written until every feature has
            // evaluated.
            var scriptliste = new List<string>();
            var cs = new List<double>();
            // The out list is the same object as the input list, so every message added here also
            // shows up in the caller's list.
            meldliste2 = meldliste1;
            meldliste2.Add(new SYVELIO.Protokollierung.Ereignis("Ü1", "Formelauswertung"));
            // Attribute holen
            string script = Mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Ergebnisse > Formelauswertung > Attribute"]["Wert"];
            // Every occurrence of the placeholder is replaced with the result id, quotes doubled.
            script = script.Replace("PH_ID_GUID", SqlText(id_guid_ergebnis));
            if (!Dbpg.Abfrage("featureattributwerte", script, "id_guid"))
            {
                meldliste2.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Lesen der Attribute und/oder der Formel.\r\nIst eine Formel eingetragen?"));
                // Appends the database layer's own messages after the summary, so the log shows
                // the cause.
                meldliste2.AddRange(Dbpg.Meldungsliste);
                return false;
            }
            //formel holen
            var formel = Dbpg.AbfragenDict["featureattributwerte"].First().Value["formel"];
            if (formel == null) { meldliste2.Add(new SYVELIO.Protokollierung.Ereignis(true, "Die Formel ist leer.\r\nEs kann keine Berechnung durchgeführt werden.")); return false; }
            var liste_features = new List<string>();
            foreach (var zeile in Dbpg.AbfragenDict["featureattributwerte"].Values)
            {
                // A row whose feature_id cannot be read throws here and is skipped, so it adds no
                // feature.
                try
                {
                    liste_features.Add(zeile["feature_id"]);
                }
                catch (Exception) { }
            }
            // Removes duplicates because the query returns one row per feature and attribute, and
            // each feature must be computed once.
            liste_features = liste_features.Distinct().ToList();
            var attribute_einheiten = new Dictionary<string, string>();
            // Used as a set of the attribute names that really appear in the formula; the values
            // stay empty and only the keys are read later for units.
            var attribut_namen_genutzt = new Dictionary<string, string>();

            foreach(var f in liste_features)
            {
                // Each feature starts from the untouched formula, so values from one feature never
                // leak into the next.
                string formel_zeile = formel;
                // Scans every row for every feature, so the work grows with features times rows.
                foreach(var zeile in Dbpg.AbfragenDict["featureattributwerte"].Values) {
                    if(zeile["feature_id"] == f)
                    {
                        // Example: formula "$A$ * #Summe#", row with attribut_name A,
                        // attribut_wert 3 and stat_sum 10 gives "3 * #Summe#" here and "3 * 10"
                        // after the statistic step.
                        if (formel_zeile.Contains("$" + zeile["attribut_name"] + "$"))
                        {
                            formel_zeile = formel_zeile.Replace("$" + zeile["attribut_name"] + "$", zeile["attribut_wert"]);
                            try
                            {
                                // Dictionary.Add throws on a name already present; the empty catch
                                // keeps the first entry, so each name is recorded once.
                                attribut_namen_genutzt.Add(zeile["attribut_name"], "");
                            }
                            catch { }                   
                        }
                        // The checks below test the original formula, not the partly filled copy,
                        // and form an else-if chain. Per row, only the first statistic placeholder
                        // found, in the order Summe, Mittelwert, Anzahl, Maximum, Minimum,
                        // Standardabweichung, is filled. A formula using two different statistics
                        // keeps the second one unfilled. Repeating this for every row of the
                        // feature does no harm, because after the first row the placeholder is
                        // gone and Replace finds nothing.
                        if (formel.Contains("#Summe#"))
                        {
                            // NVL puts a marker text in place of an empty statistic, so a failing
                            // formula at the error message shows which statistic was missing.
                            formel_zeile = formel_zeile.Replace("#Summe#", SYVELIO.Allgemein.NVL(zeile["stat_sum"], "XXstat_sum_leerXX"));
                        } else if (formel.Contains("#Mittelwert#")){
                            formel_zeile = formel_zeile.Replace("#Mittelwert#", SYVELIO.Allgemein.NVL(zeile["stat_mean"], "XXstat_mean_leerXX"));
                        }
                        else if (formel.Contains("#Anzahl#"))
                        {
                            formel_zeile = formel_zeile.Replace("#Anzahl#", SYVELIO.Allgemein.NVL(zeile["stat_count"], "XXstat_count_leerXX"));
                        }
                        else if (formel.Contains("#Maximum#"))
                        {
                            formel_zeile = formel_zeile.Replace("#Maximum#", SYVELIO.Allgemein.NVL(zeile["stat_max"], "XXstat_max_leerXX"));
                        }
                        else if (formel.Contains("#Minimum#") || formel.Contains("#Mimimum#"))
                        {
                            // Both spellings of the placeholder are filled with the minimum, so
                            // formulas written with either one evaluate.
                            formel_zeile = formel_zeile.Replace("#Minimum#", SYVELIO.Allgemein.NVL(zeile["stat_min"], "XXstat_min_leerXX"));
                            formel_zeile = formel_zeile.Replace("#Mimimum#", SYVELIO.Allgemein.NVL(zeile["stat_min"], "XXstat_min_leerXX"));
                        }
                        else if (formel.Contains("#Standardabweichung#"))
                        {
                            formel_zeile = formel_zeile.Replace("#Standardabweichung#", SYVELIO.Allgemein.NVL(zeile["stat_sigma"], "XXstat_stddev_leerXX"));
                        }
                    }
                }
                // Evaluates the filled text; erfolgreich and meld report whether it could be
                // computed.
                var ergebnis = Allgemein.Formelauswerten(formel_zeile, out bool erfolgreich, out string meld);

                if(!erfolgreich)
                {
                    // Stops at the first feature that fails; no UPDATE has run yet, so the
                    // database keeps its earlier values.
                    meldliste2.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Berechnen der Formel \r\n" + formel_zeile+"\r\nbei Feature "+ f));
                    return false;
                }
                // Turns a decimal comma into a point so the SQL cast can read it; for example 2,5
                // becomes 2.5.
                string ergebnism = ergebnis.ToString().Replace(",", ".");
                // One row per feature is targeted by the result id in id_upper and the feature id.
                scriptliste.Add("UPDATE vv_daten.t_verschneiderg_variablen SET wert = CAST('" + ergebnism + "' AS Double precision) WHERE id_upper = '" + SqlText(id_guid_ergebnis) + "' AND featureid = '"+SqlText(f)+"'");
            }

            meldliste2.Add(new SYVELIO.Protokollierung.Ereignis(false, "Formelauswertung beendet"));

            // All value updates are sent as one batch after the loop; on failure both connections
            // are closed before returning.
            if (!Dbpg.ScripteAusführen(scriptliste)) { // für alle Feature die Neuberechnung der Formel einfügen
                meldliste2.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Speichern der Rechenergebnisse!"));
                meldliste2.AddRange(Dbpg.Meldungsliste);
                Dbpg.VerbSchliessen();
                Mdb.VerbSchliessen();
                return false; }
            // Es können jetzt noch Tags aktualisiert werden
            var formelScripteTags = new List<string>();

            // Removes the formula and unit tags written by an earlier run, so a rerun leaves one
            // set; ebene 2 and objekttyp 10 match the tags created below with TagErstellen(2, 10,
            // ...).
            formelScripteTags.Add("DELETE FROM vv_daten.t_datenpakete_tags WHERE id_upper = '" + SqlText(id_guid_ergebnis) + "'  AND ebene = 2 AND objekttyp = '10' AND  (p1name ='Formel' OR p1name LIKE 'Einheit Feld%') ");
            
            // Reads the unit of each attribute, keyed by attribut_name so it can be looked up by
            // the names used in the formula.
            script = Mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Ergebnisse > Formelauswertung > Attributeinheiten"]["Wert"];
            script = script.Replace("PH_ID_GUID", SqlText(id_guid_ergebnis));
            // The result is not checked; the ContainsKey test in the loop below covers the case
            // where no unit result exists.
            if (!Dbpg.Abfrage("formelatrribute_einheiten", script, "attribut_name")) { /*egal*/}

            var einheit_feld = new Dictionary<string, string>();
            // Starts again from the raw formula and fills it with units instead of values; for
            // example "$A$ * #Summe#" with unit m for A and raster unit mm gives "m * mm".
            var fertige_formel = formel;
            //wenn es Attributeinheiten gibt, dann diese einfügen
            
            foreach (var n in attribut_namen_genutzt)
            {
                if (Dbpg.AbfragenDict.ContainsKey("formelatrribute_einheiten"))
                { if (Dbpg.AbfragenDict["formelatrribute_einheiten"].TryGetValue(n.Key, out einheit_feld))
                    {
                        // Writes one tag per used attribute that has a unit, named "Einheit Feld "
                        // plus the attribute name.
                        var zustellen = Allgemein.TagErstellen(2, 10, "string", Guid.NewGuid().ToString(), id_guid_ergebnis, "Einheit Feld " + n.Key, einheit_feld["einheit"]);
                        zustellen.einheit = einheit_feld["einheit"];
                        formelScripteTags.Add(zustellen.get_InsertScriptFuerDatenpaketTags());
                        // Replaces the attribute placeholder with its unit in the unit formula.
                        fertige_formel = fertige_formel.Replace("$"+n.Key+"$", einheit_feld["einheit"]);
                    }
                    else fertige_formel = fertige_formel.Replace("$" + n.Key + "$", "[-]");
                }
                else fertige_formel = fertige_formel.Replace("$" + n.Key + "$", "[-]");
            }

            // die Statistikfunktionen abarbeiten
            // Raster oder Vektor
            string _einheit = "[-]";

            // Reads the unit of the source raster; if the query fails the statistics keep "[-]".
            if (!Dbpg.Abfrage("einheit_raster", "SELECT einheit_raster_original FROM vv_daten.t_verschneiderg WHERE id_guid = '" + SqlText(id_guid_ergebnis) + "'", "einheit_raster_original"))
            { }
            else
            {
                _einheit = Dbpg.AbfragenDict["einheit_raster"].First().Value["einheit_raster_original"];
            }
            // Every statistic placeholder gets the same raster unit, since all statistics are
            // taken over the same raster values.
            fertige_formel = fertige_formel.Replace("#Summe#", _einheit);
            fertige_formel = fertige_formel.Replace("#Mittelwert#", _einheit);
            fertige_formel = fertige_formel.Replace("#Anzahl#", _einheit);
            fertige_formel = fertige_formel.Replace("#Minimum#", _einheit);
            fertige_formel = fertige_formel.Replace("#Mimimum#", _einheit);
            fertige_formel = fertige_formel.Replace("#Maximum#", _einheit);
            fertige_formel = fertige_formel.Replace("#Standardabweichung#", _einheit);

            // Stores the formula with units on the result row itself.
            formelScripteTags.Add("UPDATE vv_daten.t_verschneiderg SET formel_einheiten = '"+SqlText(fertige_formel)+"' WHERE id_guid = '"+SqlText(id_guid_ergebnis)+"'");
            // Also stores the raw formula, with its placeholders, as a tag.
            var zustellen2 = Allgemein.TagErstellen(2, 10, "string", Guid.NewGuid().ToString(), id_guid_ergebnis, "Formel", formel);
            formelScripteTags.Add(zustellen2.get_InsertScriptFuerDatenpaketTags());

            // Both outcomes close the two connections after the tag batch; the early returns
            // before the first batch do not close them.
            if (!Dbpg.ScripteAusführen(formelScripteTags))
            {
                meldliste2.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Ablegen der Entstehungsinformationen!"));
                meldliste2.AddRange(Dbpg.Meldungsliste);
                Dbpg.VerbSchliessen();
                Mdb.VerbSchliessen();
                return false;
            }
            else
            {
                Dbpg.VerbSchliessen();
                Mdb.VerbSchliessen();
                return true;
            }
        }

        // Hochkommas für SQL-Textliterale verdoppeln
        internal static string SqlText(string wert)
        {
            // The null-conditional passes null through as null; otherwise every single quote is
            // doubled, so a'b becomes a''b inside an SQL literal.
            return wert?.Replace("'", "''");
        }


        // Sonstiges
        // Rasterdaten oder Vektordaten?
        public string _rasterodervektor { get; set; }
        /// <summary>
        /// Maps the one-letter kind code to a word; any other value, including null, gives
        /// "FEHLER".
        /// </summary>
        private string get_Raster_oder_Vektor
        {
            get
            {
                switch (_rasterodervektor)
                {
                    case "v":
                        return "Vektor";
                    case "r":
                        return "Raster";
                    case "e":
                        return "Ergebnis";
                    default:
                        return "FEHLER";
                }
            }
        }

        // GDAL-Status
        public bool GdalStatus { get; set; }



        // Protokollierung
        internal SYVELIO.Protokollierung _proto
        {
            // Picks the log of the raster or vector import file by kind code. For "e" each read
            // returns a new empty log, so messages added to it are not kept; any other code gives
            // null.
            get
            {
                switch (_rasterodervektor)
                {
                    case "r":
                        return _impdatr.Prot;
                    case "v":
                        return _impdatv.Prot;
                    case "e":
                        return new SYVELIO.Protokollierung();
                    default:
                        return null;
                }
            }
        }

        // Geotransformation
        internal static bool GdalWarp(string inputFile, string outputFile, string[] transformOptions_geo, OSGeo.GDAL.Gdal.GDALProgressFuncDelegate callback)
        {
            // The message names both files because either being open elsewhere can make the warp
            // fail.
            string meldung = "Datei " + outputFile + "\r\nkonnte nicht erstellt werden.\r\nIst\r\n"+ inputFile + "\r\noder\r\n" + outputFile+ "\r\nin einem anderen Programm geöffnet?\r\nBitte ggf. schliessen und Vorgang wiederholen.\r\n\r\n";
            OSGeo.GDAL.Dataset d;
            // Opening in update mode fails, with a message and false, if the source cannot be
            // opened for writing.
            try { d = OSGeo.GDAL.Gdal.Open(inputFile, OSGeo.GDAL.Access.GA_Update); }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(meldung + ex);
                return false;
            }
            // Disposing the source dataset at the end of the block releases its native handle.
            using (d)
            {
                // GDAL's warp expects a native array of dataset handles; this managed array holds
                // the one source handle.
                var srcSetPtrs = new[] { OSGeo.GDAL.Dataset.getCPtr(d).Handle };
                // Pinning keeps the array at a fixed address while native code reads it; the
                // handle is freed in finally.
                var srcSetPtrsHandle = System.Runtime.InteropServices.GCHandle.Alloc(srcSetPtrs, System.Runtime.InteropServices.GCHandleType.Pinned);
                OSGeo.GDAL.Dataset res = null;
                try

                {
                    // Wraps the pinned address as the native pointer-to-handles type without
                    // taking ownership of it.
                    var srcSetPtr = new OSGeo.GDAL.SWIGTYPE_p_p_GDALDatasetShadow(srcSetPtrsHandle.AddrOfPinnedObject(), false, null);
                    // Warps one source, the count 1 matching the one-element array, into
                    // outputFile using the gdalwarp-style option strings, reporting progress
                    // through the callback.
                    res = OSGeo.GDAL.Gdal.wrapper_GDALWarpDestName(outputFile, 1, srcSetPtr, new OSGeo.GDAL.GDALWarpAppOptions(transformOptions_geo), callback, null);
                }
                catch (Exception ex){
                    SYVELIO.MeldungsFenster.Zeigen(meldung + ex);
                    return false; }
                finally
                {
                    // Frees the pin on every path, including the early return from the catch.
                    srcSetPtrsHandle.Free();
                    // Disposing the output dataset closes it so GDAL writes it to disk; any error
                    // from that is swallowed and does not change the return value.
                    try
                    {
                        res.Dispose();
                    }
                    catch { }
                }
                
            }
            // Reached only when the warp call did not throw.
            return true;
        }


        public partial class Importdatei
        {
            //Attribute
            private UDV_Unterstruktur _udv_unterstruktur;
            /// <summary>
            /// The import file, built from path and file name in
            /// LesenImportdateiAttributeAusUDV_RasterUndVektor or set through a constructor.
            /// </summary>
            private System.IO.FileInfo _datei;

            private string _zielpfadtiffexportdateien; // nur für Tiff-Exportdateien benutzt

            /// <summary>
            /// Both connections are handed on to the readers and to UDV_Unterstruktur, so they
            /// share the same query results.
            /// </summary>
            private SYVELIO.Datenbankfunktionen.postgres _dbpg;
            private SYVELIO.Datenbankfunktionen.mdb _mdb;
            private string _id_guid;
            private string _ausgabepfad = "";
            private string _bezeichner = "";
            /// <summary>
            /// 0 stands for no SRID when the record has none.
            /// </summary>
            private int _srid = 0;
            private List<Allgemein.tag> _taglist = new List<Allgemein.tag>();
            /// <summary>
            /// The same log object is given to UDV_Unterstruktur in the constructor; replacing it
            /// later through Prot does not change the one the substructure holds.
            /// </summary>
            private SYVELIO.Protokollierung _prot = new SYVELIO.Protokollierung();
            private HtmlProtokollierung _htmlprot;
            private List<string> _scripte = new List<string>();
            private string _rasterodervektor = "";
            private string _spatialref_proj4 = "";



            //Konstruktoren
            public Importdatei(SYVELIO.Datenbankfunktionen.mdb mdbe, SYVELIO.Datenbankfunktionen.postgres dbpg)
            {
                _htmlprot =  new HtmlProtokollierung();
                _mdb = mdbe;
                _dbpg = dbpg;
                // Replaces the list from the field initializer with a new empty one.
                _taglist = new List<Allgemein.tag>();
                // Must follow the assignments above, since it takes the connections and the log
                // from the fields.
                _udv_unterstruktur = new UDV_Unterstruktur(_mdb, _dbpg, _prot);
            }

            //temporär
            internal Importdatei(string bezeichner, System.IO.FileInfo importdatei)
            {
                // This constructor sets only name and file; connections, HTML log and substructure
                // stay null, so database methods cannot be used on such an instance.
                _bezeichner = bezeichner;
                _datei = importdatei;
            }

            //für tiff-Dateien mit extra Ziel-Directory
            internal Importdatei(string bezeichner, System.IO.FileInfo importdatei, string zielpfadtiffexportdateien)
            {
                // Like the constructor above, but it also keeps a separate target folder used for
                // tiff export files.
                _bezeichner = bezeichner;
                _datei = importdatei;
                _zielpfadtiffexportdateien = zielpfadtiffexportdateien;
            }



            // Instanz erstellen
            public void LesenImportdateiAttributeAusUDV_RasterUndVektor(string Importdatei_ID)
            {
                // Resets the status so a failure from an earlier load does not remain; each
                // failure below sets it to false.
                _prot.Status = true;
                _id_guid = Importdatei_ID;
                string script = _mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdatenpaket"]["Wert"];
                // Every occurrence of PH01 in the stored script is replaced with the quote-doubled
                // id.
                script = System.Text.RegularExpressions.Regex.Replace(script, "PH01", SqlText(Importdatei_ID));
                // Results are keyed by id_guid, which is why the row is read below with
                // Importdatei_ID as the key.
                if (!_dbpg.Abfrage("Importdatenpaket", script, "id_guid")) {
                    _prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Lesen der Eigenschaften der Importdatei:\r\nKein Datensatz zu Id " + Importdatei_ID + " gefunden!", true, true, 1));
                    _prot.Status = false;
                }
                else
                {
                    var dateipfad = _dbpg.AbfragenDict["Importdatenpaket"][Importdatei_ID]["pfad"];
                    // Joins folder and file name with one backslash whether or not the stored path
                    // ends in one; "C:\d" and "C:\d\" both give "C:\d\x.tif" for file x.tif.
                    if(dateipfad.EndsWith(@"\")) _datei= new System.IO.FileInfo(dateipfad + _dbpg.AbfragenDict["Importdatenpaket"][Importdatei_ID]["dateiname"]); //Dateiname attribute holen und zusammensetzen
                    else _datei = new System.IO.FileInfo(dateipfad + @"\" + _dbpg.AbfragenDict["Importdatenpaket"][Importdatei_ID]["dateiname"]); //Dateiname attribute holen und zusammensetzen
                    _rasterodervektor = _dbpg.AbfragenDict["Importdatenpaket"][Importdatei_ID]["rasterodervektor"];
                    // A missing file marks the status as failed, but the remaining fields are
                    // still filled.
                    if (!System.IO.File.Exists(_datei.FullName))
                    {
                        _prot.Status = false;
                        _prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Datei " + _datei.FullName + " existiert nicht!", true, true, 1));
                    }
                    // Without a stored output path, the folder of the import file is used.
                    _ausgabepfad = SYVELIO.Allgemein.NVL(_dbpg.AbfragenDict["Importdatenpaket"][Importdatei_ID]["ausgabepfad"], _datei.DirectoryName);
                    _bezeichner = _dbpg.AbfragenDict["Importdatenpaket"][Importdatei_ID]["name"];
                    _htmlprot.Body = HtmlProtokollierung.Rahmen(_bezeichner + " > Attribute");
                    // An empty SRID becomes 0; non-numeric text makes Convert.ToInt32 throw.
                    _srid = Convert.ToInt32(SYVELIO.Allgemein.NVL(_dbpg.AbfragenDict["Importdatenpaket"][Importdatei_ID]["srid"], "0"));
                }
            }

            public bool RasterVektor_DimensionskanäleBezeichnen()
            {
                // wird aus dem Dialog 'Dimensionskanäle' für Rasterdaten benötigt
                if (_prot.Status == false)
                {
                    _prot.Schreibe();
                    SYVELIO.MeldungsFenster.Zeigen("Fehler; Programm wird beendet\r\n" + _prot.Protokolldatei.FullName, "Analyse der Dimensionskanäle");
                    return false;
                }
                if (_rasterodervektor == "r")
                {
                    // The extension test compares exact text, so only lower-case ".tif" and ".nc"
                    // are handled; other raster extensions fall through to return true.
                    if (Datei.Extension== ".tif")
                    {
                        // Reads the stored dimensions through a GeoTiff reader that shares this
                        // object's connections, requiring migrated attributes and skipping
                        // channels.
                        GeoTiff_Raster_Importdatei _vv_gtiffimpdat = new GeoTiff_Raster_Importdatei("GTiffDimKanäleBez", Datei, Dbpg, MDB);
                        _vv_gtiffimpdat.ID_Guid = _id_guid;
                        if (!_vv_gtiffimpdat.UDV_LeseDimensionen(migrierteAttributemüssenvorhandensein: true, mitKanälen: false))
                        {
                            SYVELIO.MeldungsFenster.Zeigen("hier fehlt noch was");
                        }
                    }
                   if (Datei.Extension== ".nc")
                   {
                        // The NetCDF reader gets the file and id before reading, because its
                        // dimension read depends on both.
                        var _vv_ncdfimpdat = new Ncdf_Raster_Importdatei(_mdb, _dbpg);
                        _vv_ncdfimpdat.Datei = Datei;
                        _vv_ncdfimpdat.ID_Guid = _id_guid;
                        if (!_vv_ncdfimpdat.UDV_LeseDimensionen(migrierteAttributemüssenvorhandensein: true, mitKanälen: false))
                        {
                            // Copies the reader's messages into this log so the written log file
                            // shows why reading failed.
                            _prot.Meldungsliste.AddRange(_vv_ncdfimpdat.Prot.Meldungsliste);
                            _prot.Schreibe();
                            SYVELIO.MeldungsFenster.Zeigen("Fehler; Programm wird beendet\r\n" + _prot.Protokolldatei.FullName, _bezeichner);
                            return false;
                        }
                        // Names the channels dimension by dimension and stops at the first
                        // dimension that fails.
                        foreach (var dim in _vv_ncdfimpdat.Dimensionen)
                        {
                            if (!dim.Value.ErstelleBezeichnerFürKanäle())
                            {
                                _prot.Meldungsliste.AddRange(dim.Value.Dbpg.Meldungsliste);
                                _prot.Schreibe();
                                SYVELIO.MeldungsFenster.Zeigen("Fehler; Programm wird beendet\r\n" + _prot.Protokolldatei.FullName, _bezeichner);
                                return false;
                            }
                            // Messages are copied after each success too, so the log holds the
                            // full trace.
                            _prot.Meldungsliste.AddRange(dim.Value.Dbpg.Meldungsliste);
                        }
                        // The count is the number of dimensions read.
                        _prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Für " + _vv_ncdfimpdat.Dimensionen.Count().ToString() + " Dimensionen wurden die Kanäle analysiert und ggf. Bezeichner für die Kanäle vergeben.\r\nProgramme erfolgreich beendet.",false,true,1));
                        _prot.Schreibe();
                        SYVELIO.MeldungsFenster.Zeigen("Für " + _vv_ncdfimpdat.Dimensionen.Count().ToString() + " Dimensionen wurden die Kanäle erfolgreich analysiert und ggf. Bezeichner für die Kanäle vergeben");
                   }
                }
                if (_rasterodervektor == "v")
                {
                    // For vector data the shapefile reader copies the layer attributes onto the
                    // element attributes.
                    var _vv_shpdat = new Shape_Vektor_Importdatei(_mdb, _dbpg);
                    _vv_shpdat.Datei=Datei;
                    _vv_shpdat.ID_Guid = _id_guid;
                    if (!_vv_shpdat.ÜbertrageLayerattributeAufElementattribute())
                    {
                        _prot.Schreibe();
                        SYVELIO.MeldungsFenster.Zeigen("Fehler; Programm wird beendet\r\n" + _prot.Protokolldatei.FullName);
                        return false;
                    }

                }
                // Also returned when no branch ran, for example for an unknown kind code.
                return true;
            }

            // Properties
            public string ID_Guid
            {
                get
                {
                    if (_id_guid == null)
                    {
                        // An unset id is reported as "999999" instead of null.
                        return "999999";
                    }
                    else return _id_guid;
                }
                set { _id_guid = value; }
            }
            public System.IO.FileInfo Datei { get => _datei; set => _datei = value; }
            public string Bezeichner { get => _bezeichner; set => _bezeichner = value; }
            public string Ausgabepfad { get => _ausgabepfad; set => _ausgabepfad = value; }
            public string RasterOderVektor { get => _rasterodervektor; set => _rasterodervektor = value; }
            public int SRID { get => _srid; set => _srid = value; }
            public SYVELIO.Datenbankfunktionen.postgres Dbpg { get => _dbpg; set => _dbpg = value; }
            public SYVELIO.Datenbankfunktionen.mdb MDB { get => _mdb; set => _mdb = value; }
            public SYVELIO.Protokollierung Prot { get => _prot; set => _prot = value; }
            public HtmlProtokollierung HtmlProt { get => _htmlprot; set => _htmlprot = value; }
            public List<Allgemein.tag> Tagliste { get => _taglist; set => _taglist = value; }
            public List<string> Scripte { get => _scripte; set => _scripte = value; }
            public string SpatialRef_Proj4 { get => _spatialref_proj4; set => _spatialref_proj4 = value; }
            public UDV_Unterstruktur UDVUnterstruktur { get => _udv_unterstruktur; internal set => _udv_unterstruktur = value; }






            // Subklassen

            //Importpaket taucht unter Importdatei auf, wird aber aus dem ersten harten Row der Importdatei erstellt.
            public class Importpaket
            {
                //Attribute
                private string _id_guid_importpaket;
                private SYVELIO.Datenbankfunktionen.postgres _dbpg;
                private SYVELIO.Datenbankfunktionen.mdb _mdb;
                private Shape_Vektor_Importdatei _vv_shpdat;
                private Ncdf_Raster_Importdatei _vv_ncdfimpdat;
                private GeoTiff_Raster_Importdatei _vv_geotiffimpdat;
                private string _geobereich_name; //Name des Geobereichs
                private string _geobereich_kurzname; //Tabellenname des Geobereichs
                private string _raumbereich;
                private string _rechtsachse;
                private string _rechtsachsename;
                private string _hochachse;
                private string _hochachsename;
                private string _raum_resampling_methode = "";
                private string _raum_rescale_y = "";
                private string _raum_rescale_x = "";

                //Konstruktor
                public Importpaket(SYVELIO.Datenbankfunktionen.postgres dbpg, SYVELIO.Datenbankfunktionen.mdb MDB)
                {
                    _dbpg = dbpg;
                    _mdb = MDB;
                }

                //Instanz erstellen
                internal bool _leseparas(string id_guid_exportpaket, string VektorOderRaster)
                {
                    // Loads the SQL template row for the given kind from the local database into
                    // the query result "Importpaketdetails".
                    _mdb.Abfrage("Importpaketdetails", "SELECT Id, [SQL], SQL_MutterIdKlausel FROM T_Sachdaten_Tabellen WHERE Id = 'Vorverarbeitung > Importdateien > " + SqlText(VektorOderRaster) + " > Importpaket > Details'", "Id");
                    // The same Id text is used as the key to read back the template and its
                    // clause.
                    string script = _mdb.AbfragenDict["Importpaketdetails"]["Vorverarbeitung > Importdateien > " + VektorOderRaster + " > Importpaket > Details"]["SQL"];
                    string MutterIdKlausel = _mdb.AbfragenDict["Importpaketdetails"]["Vorverarbeitung > Importdateien > " + VektorOderRaster + " > Importpaket > Details"]["SQL_MutterIdKlausel"];
                    // ^MutterIdKlausel must be replaced before ^MutterId, since the shorter
                    // pattern also matches the start of the longer one and would damage the clause
                    // placeholder.
                    script = System.Text.RegularExpressions.Regex.Replace(script, @"\^MutterIdKlausel", MutterIdKlausel);
                    // The clause just inserted may itself contain ^MutterId, which this step then
                    // fills with the quoted id.
                    script = System.Text.RegularExpressions.Regex.Replace(script, @"\^MutterId", "'" + SqlText(id_guid_exportpaket) + "'");
                    // Logs the final script in the database layer's message list.
                    _dbpg.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("\r\nScript Importpaketdetails:\r\n\r\n" + script + "\r\n"));
                    // The rows stay in Dbpg under "Importpaketdetails", keyed by id_guid, for the
                    // caller to read; the return value only reports whether the query ran.
                    if (!_dbpg.Abfrage("Importpaketdetails", script, "id_guid")){ return false; }
                    return true;
                }

                // Properties
                public string bezeichner { get; internal set; }
                public string id_guid_importpaket { get => _id_guid_importpaket; set => _id_guid_importpaket = value; }
                public string raum_resampling_methode { get => _raum_resampling_methode; set => _raum_resampling_methode = value; }
                public string raum_einheit { get; set; }
                public string raum_rescale_y { get => _raum_rescale_y; set => _raum_rescale_y = value; }
                public string raum_rescale_x { get => _raum_rescale_x; set => _raum_rescale_x = value; }
                public string geobereich_kurzname { get => _geobereich_kurzname; internal set => _geobereich_kurzname = value; }
                public string geobereich_name { get => _geobereich_name; internal set => _geobereich_name = value; }
                public string raumbereich { get => _raumbereich; set => _raumbereich = value; }
                public string rechtsachse { get => _rechtsachse; set => _rechtsachse = value; }
                public string rechtsachsename { get => _rechtsachsename; set => _rechtsachsename = value; }
                public string hochachse { get => _hochachse; set => _hochachse = value; }
                public string hochachsename { get => _hochachsename; set => _hochachsename = value; }
                public int srid_quelle { get; internal set; }
                public int srid_ziel { get; internal set; }
                public SYVELIO.Datenbankfunktionen.postgres Dbpg { get => _dbpg; set => _dbpg = value; }
                public SYVELIO.Datenbankfunktionen.mdb MDB { get => _mdb; set => _mdb = value; }
                public Ncdf_Raster_Importdatei Ncdfimpdatei { get => _vv_ncdfimpdat; set => _vv_ncdfimpdat = value; }
                public GeoTiff_Raster_Importdatei Geotiffimpdatei { get => _vv_geotiffimpdat; set => _vv_geotiffimpdat = value; }
                public Shape_Vektor_Importdatei Shapeimpdatei { get => _vv_shpdat; set => _vv_shpdat = value; }

                internal bool get_Transformation_ja_oder_nein()
                {
                    // A transformation is needed only when a target SRID above 0 differs from the
                    // source; source 100 and target 200 give true, target 0 gives false.
                    if(srid_quelle != srid_ziel && srid_ziel>0) { return true; }
                    else { return false; }
                }
                public int get_SRID_final()
                {
                    // Uses the same test as get_Transformation_ja_oder_nein, so the target is
                    // returned exactly when a transformation is done; source 100 and target 200
                    // give 200, target 0 gives 100.
                    if(srid_quelle!=srid_ziel && srid_ziel>0) { return srid_ziel; }
                    else { return srid_quelle; }
                }
            } //Ende Importpaket


            public partial class UDV_Unterstruktur
            {
                private SYVELIO.Datenbankfunktionen.postgres _dbpg;
                private SYVELIO.Datenbankfunktionen.mdb _mdb;
                private SYVELIO.Protokollierung _prot = new SYVELIO.Protokollierung();
                internal List<string> loeschscripte = new List<string>();
                internal List<string> ZuLöschendeTiffdateien = new List<string>();

                public UDV_Unterstruktur(
                    SYVELIO.Datenbankfunktionen.mdb mdbe,
                    SYVELIO.Datenbankfunktionen.postgres dbpg,
                    SYVELIO.Protokollierung prot)
                {
                    _mdb = mdbe;
                    _dbpg = dbpg;
                    // The passed-in log replaces the one from the field initializer, so this
                    // object and its Importdatei write to the same log.
                    _prot = prot;
                }
            }
        } //Ende Importdatei


    } //Ende VV
}
