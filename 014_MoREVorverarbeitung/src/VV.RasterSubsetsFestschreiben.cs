/*
 * Writes one raster layer, given as a subset definition with its list of coordinate-value triples,
 * into PostGIS and derives optional follow-up rasters from it. SubsetsDatenfestschreiben creates
 * the base raster package, stores sorted descriptive tags, imports the triples into the geometry
 * table and exports a tiff. It then chains an optional coordinate transformation, formula
 * recalculation and rescaling, each starting from the previous step's result. Finally it links the
 * base package to the import package, runs its data-format insert scripts, and refreshes and
 * copies raster metadata and statistics. erzeugetiffdateipfad supplies each step's paired server
 * and local tiff paths, and most failures are logged to Prot.Meldungsliste and return false at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;

namespace MoRE.Vorverarbeitung
{
    public partial class VV
    {
        public partial class Raster_Importdatei : VV.Importdatei
        {
            /// <param name="erfolgUndMeldungen">enthält gegebenenfalls einen Error-Bericht</param>
            public bool SubsetsDatenfestschreiben(KeyValuePair<SubsetDef, List<Raster_Datenpaket.Triple>> layer, int layerindex, string TiffExportPfad_pgServer, out Allgemein.ErfolgUndMeldungen erfolgUndMeldungen)
            {
                // The "Ü2" entries act as section headings in the log; the element count logged
                // below is the number of triples the layer carries.
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Ü2", "SubsetsDatenfestschreiben()"));
                // The out parameter starts as a fresh report and is replaced only by the metadata
                // and statistics calls near the end, so earlier failures are reported only through
                // Prot.Meldungsliste, not through this object.
                erfolgUndMeldungen = new Allgemein.ErfolgUndMeldungen();

                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Ü2", "Layer/Stapelname: " + layer.Key.IdentketteOhneLeerzeichen));
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("\r\nAnzahl der Elemente im Layer: " + layer.Value.Count.ToString() + "\r\n"));
                
                Allgemein.tag tag;
                Raster_Datenpaket datenpaket;
                Raster_Datenpaket datenpaket2;
                string layername_exportlayer = "";
                string namenszusatz = "";
                string suffix = "";

                // The PostgreSQL connection status is checked before any table is created, so an
                // unusable connection aborts the layer without writing anything.
                if (!Dbpg.Status)
                {
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Dbpg.Status = false!! Layer " + layerindex.ToString() + " kann nicht bearbeitet werden!", true, true, 1));
                    return false;
                }

                #region Grundlayer

                #region Rastertabelle + Geometrietabelle
                try
                {
                    // The base package hangs under the import package's guid and uses this file's
                    // SRID; any exception while creating its raster and geometry tables is logged
                    // and ends the layer with false.
                    datenpaket = new Raster_Datenpaket(layer.Key.IdentketteOhneLeerzeichen, null, ImportPaket.id_guid_importpaket, Dbpg, MDB, SRID, true);
                    // The package designation turned into a file-name-safe string is the stem of
                    // every tiff exported for this layer and its derived rasters.
                    layername_exportlayer = SYVELIO.Wandeln.StringZuDateiname(datenpaket.Bezeichner); 
                }
                catch (Exception ex)
                {
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Erstellen der pg-Rastertabelle mit geom-Spalte\r\n" + ex, true, true, 1));
                    return false;
                }
                #endregion

                #region Tags
                // The layer's triples and both units are attached to the package before any of the
                // writing steps below run.
                datenpaket.Koowert_tripleliste = layer.Value;
                datenpaket.Einheit = layer.Key._variable.Einheit;
                datenpaket.Einheit_original = layer.Key._variable.Einheit_original;

                var tags = new List<Allgemein.tag>();

                // Three spaces serve as the label of the blank separator tags that open each group
                // (200, 400, 500).
                string umbruch = "   ";
                tags.Add(new Allgemein.tag(100, "-----        Variable     ----------", ""));
                tags.Add(new Allgemein.tag(110, "     Name", layer.Key._variable.Bezeichner + " bzw. " + layer.Key._variable.Name));
                tags.Add(new Allgemein.tag(120, "     Einheit (MoRE-konform)", layer.Key._variable.Einheit));
                tags.Add(new Allgemein.tag(130, "     Einheit (original)", layer.Key._variable.Einheit_original));

                tags.Add(new Allgemein.tag(200, umbruch, ""));
                tags.Add(new Allgemein.tag(201, "-----    Zeitbereich     ---------", ""));
                tags.Add(new Allgemein.tag(210, "   Name", ImportPaket.zeitbereich_name));
                tags.Add(new Allgemein.tag(270, "          von", layer.Key.Zeitdimensionsbereich.von_name));
                tags.Add(new Allgemein.tag(280, "          bis", layer.Key.Zeitdimensionsbereich.bis_name));
                // The time-aggregation unit and naming pattern are recorded only when the unit is
                // not the literal text "Unbekannt".
                if(ImportPaket.zeit_aggregierung_einheit != "Unbekannt")
                {
                    tags.Add(new Allgemein.tag(290, "          Einheit Rasterweite", ImportPaket.zeit_aggregierung_einheit));
                    tags.Add(new Allgemein.tag(300, "          Bezeichnungsmuster", ImportPaket.zeit_aggregierung_bezeichnungen));
                }
                tags.Add(new Allgemein.tag(330, "          Aggregierungsmethode", layer.Key.Zeitdimensionsbereich.aggregierungsmethode));

                tags.Add(new Allgemein.tag(400, umbruch, ""));
                tags.Add(new Allgemein.tag(401, "-----    Raumbereich     ------", ""));
                tags.Add(new Allgemein.tag(410, "   Name", ImportPaket.geobereich_kurzname));
                tags.Add(new Allgemein.tag(420, "          Anzahl Pixel Rechts", Convert.ToString(layer.Key.Geobereich.r_pixelwidth / Convert.ToDouble(ImportPaket.raum_rescale_x) * layer.Key.Geobereich.nrechts)));
                tags.Add(new Allgemein.tag(430, "          Anzahl Pixel Hoch", Convert.ToString(layer.Key.Geobereich.h_pixelheight / Convert.ToDouble(ImportPaket.raum_rescale_y) * layer.Key.Geobereich.nhoch)));

                Console.WriteLine("R: " + (layer.Key.Geobereich.r_pixelwidth * Convert.ToDouble(ImportPaket.raum_rescale_x) / layer.Key.Geobereich.nrechts).ToString());
                Console.WriteLine("H: " + (layer.Key.Geobereich.h_pixelheight * Convert.ToDouble(ImportPaket.raum_rescale_y) / layer.Key.Geobereich.nhoch).ToString());

                // The total is the plain product of the two cell counts, e.g. 10 by 20 gives 200,
                // independent of any rescaling.
                tags.Add(new Allgemein.tag(440, "          Anzahl Pixel Gesamt", Convert.ToString(layer.Key.Geobereich.nhoch * layer.Key.Geobereich.nrechts)));
                tags.Add(new Allgemein.tag(442, "          Auflösung Rechts", ImportPaket.raum_rescale_x));
                tags.Add(new Allgemein.tag(445, "          Auflösung Hoch", ImportPaket.raum_rescale_y));
                if (SYVELIO.Allgemein.NVL(ImportPaket.raum_resampling_methode,"") != "")
                {
                    tags.Add(new Allgemein.tag(450, "          Methode Resampling", ImportPaket.raum_resampling_methode));
                }
                tags.Add(new Allgemein.tag(455, "          Einheit", layer.Key.Geobereich.raum_einheit));
                // Exactly one coordinate-system tag is written: the source SRID under 460 without
                // transformation, the target SRID under 470 with it.
                if(!ImportPaket.get_Transformation_ja_oder_nein())
                {
                    tags.Add(new Allgemein.tag(460, "          Koordinatensystem", ImportPaket.srid_quelle.ToString()));
                }
                else
                {
                    tags.Add(new Allgemein.tag(470, "          Koordinatensystem", ImportPaket.srid_ziel.ToString()));
                }

                // Formel, wenn von MoRE neuberechnet
                if (SYVELIO.Allgemein.NVL(layer.Key._variable.Formel,"") != "")
                {
                    // Both the section header and the formula tag use sortierung 501; LINQ orderby
                    // is stable, so they keep the order in which they were added.
                    tags.Add(new Allgemein.tag(500, umbruch, ""));
                    tags.Add(new Allgemein.tag(501, "-----    Berechnung     ------", ""));
                    tags.Add(new Allgemein.tag(501, "   Berechnet mit Formel", layer.Key._variable.Formel));
                }

                // Sorting by sortierung makes the insert order follow the numeric group layout
                // rather than the order the tags were added in.
                var sortedTags = from x in tags orderby x.sortierung select x;

                foreach(Allgemein.tag tagx in sortedTags)
                {
                    // Every tag is attached to the base package's guid with the same level, object
                    // type and origin before its insert script is built.
                    tagx.id_upper = datenpaket.Id_Guid;
                    tagx.ebene = 2;
                    tagx.objekttyp = 15;
                    tagx.entstehung = "1";
                    // Tags are inserted one at a time; on the first failed insert the script and
                    // the last database message are logged and the layer stops, while tags
                    // inserted earlier are not removed here.
                    if (!Dbpg.ScriptAusführen(tagx.get_InsertScriptFuerDatenpaketTags()))
                    {
                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, tagx.get_InsertScriptFuerDatenpaketTags(), true, true, 1));
                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, this.Dbpg.Meldungsliste.Last().Meldung_Text, true, true, 1));
                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Schreiben der Metadaten - Vorgang wird abgebrochen", true, true, 1));
                        return false;
                    }
                }
                #endregion

                #region Daten festschreiben

                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Datenimport (Direktimport Layer), festschreiben in Geometrie-Tabelle", true, true, 1));
                // Success of the geometry import is read from the package's own protocol status
                // afterwards, not from a return value.
                datenpaket.Rasterimport2geom(datenpaket.NummerImStapel, ImportPaket.id_guid_importpaket);
                if (!datenpaket.Prot.Status)
                {
                    // On failure both the package's protocol and its database messages are copied
                    // into this file's log before aborting.
                    Prot.Meldungsliste.AddRange(datenpaket.Prot.Meldungsliste);
                    Prot.Meldungsliste.AddRange(datenpaket.Dbpg.Meldungsliste);
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Schreiben der Layerdaten in PostGIS-Geometrie-Tabelle", true, true, 1));
                    return false;
                }
                else
                {
                    Prot.Meldungsliste.AddRange(datenpaket.Prot.Meldungsliste);

                    // The suffix combines layer index and stack position, e.g. layer 3 at position
                    // 1 gives "_3_1", so files of different layers and steps do not collide.
                    suffix = "_" + layerindex.ToString() + "_" + datenpaket.NummerImStapel.ToString();
                    
                    FileInfo tiffdateitransberaufpostgresServerFullName = new FileInfo(TiffExportPfad_pgServer + "VV_" + layername_exportlayer + suffix + ".tiff");
                    // erzeugetiffdateipfad returns [server path, local path]; index 1 is the local
                    // copy, whose file name equals that of the server file.
                    FileInfo tiffdateitransberaufpostgresLokalFullName2 = erzeugetiffdateipfad(layername_exportlayer, suffix, tiffdateitransberaufpostgresServerFullName)[1];

                    // The base raster is written out as tiff through the server path and the local
                    // copy path, using this file's Geobereich; a failure ends the layer with
                    // false.
                    if (!datenpaket.Geom2RasterNurBeiErstimport(this.Geobereich, datenpaket.NummerImStapel.ToString(), tiffdateitransberaufpostgresServerFullName, tiffdateitransberaufpostgresLokalFullName2))
                    {
                        Prot.Meldungsliste.AddRange(datenpaket.Prot.Meldungsliste);
                        Prot.Meldungsliste.AddRange(datenpaket.Dbpg.Meldungsliste);
                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Zwischensichern des Rasters als tiff.\r\nEs wird aber nicht abgebrochen.", true, true, 1));
                        return false;
                    }
                    #region Metadaten
                    // Records the read method together with the source file path and the package
                    // designation as a level-10 tag with sortierung 1 on the base package.
                    tag = Allgemein.TagErstellen(1, 10, "", Guid.NewGuid().ToString(), datenpaket.Id_Guid, "Methode", "Lesen ncdfDatei");
                    tag.sortierung = 1;
                    tag.p2name = "Dateiname";
                    tag.p2wert = Datei.FullName;
                    tag.p3name = "Importdatenpaket";
                    tag.p3wert = datenpaket.Bezeichner;
                    Dbpg.ScriptAusführen(tag.get_InsertScriptFuerDatenpaketTags());


                    #endregion
                    #endregion
                #endregion

                    #region Transformieren, wenn gewünscht
                    #region Var-Init
                    // toberechnenDP always points to the newest raster in the chain, so
                    // recalculation starts from the transformed raster when one exists and
                    // rescaling starts from whichever raster came last.
                    Raster_Datenpaket toberechnenDP = datenpaket;
                    datenpaket2 = null;
                    #endregion

                    #region Transformation
                    // Whether to transform is decided by the import package, and the same answer
                    // chose the SRID tag above.
                    if (!ImportPaket.get_Transformation_ja_oder_nein())
                    {
                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Quell- und Ziel-Koordinatensystem sind identisch.\r\nEs wird keine Transformation ausgeführt.", true, true, 1));
                    }
                    #region Transformieren

                    else
                    {

                        // Each performed step advances the base package's stack position, giving
                        // every derived raster its own index and file suffix, e.g. position 1
                        // becomes 2 and the suffix "_3_2_trans".
                        datenpaket.NummerImStapel++;
                        namenszusatz = "_trans";
                        suffix = "_" + layerindex.ToString() + "_" + datenpaket.NummerImStapel + namenszusatz;
                        #region Rastertabelle erstellen
                        tiffdateitransberaufpostgresServerFullName = new FileInfo(TiffExportPfad_pgServer + "VV_" + layername_exportlayer + suffix + ".tiff");
                        // The tiff paths for the transformed raster are taken from
                        // erzeugetiffdateipfad rather than from the FileInfo built just above,
                        // which only supplies the local file name.
                        FileInfo[] tiffdateipfade_trans = erzeugetiffdateipfad(layername_exportlayer, suffix, tiffdateitransberaufpostgresServerFullName);


                        // A target table is created only for a positive target SRID; otherwise
                        // only the position and suffix have advanced and toberechnenDP keeps
                        // pointing at the base package.
                        if (ImportPaket.srid_ziel > 0)
                        {
                            try
                            {
                                // The transformed package hangs under the base package's guid
                                // instead of the import package, and both of its units take the
                                // original unit of the base package.
                                datenpaket2 = new Raster_Datenpaket(layer.Key.IdentketteOhneLeerzeichen + suffix, null, datenpaket.Id_Guid, Dbpg, MDB, ImportPaket.srid_ziel, true);
                                datenpaket2.Index = datenpaket.NummerImStapel;
                                datenpaket2.Einheit = datenpaket.Einheit_original;
                                datenpaket2.Einheit_original = datenpaket.Einheit_original;
                            }
                            catch (Exception ex)
                            {
                                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Erstellen der Ziel-Rastertabellen zur Speicherung der Trafo-Ergebnisse\r\n" + ex, true, true, 1));
                                return false;
                            }

                            // Reprojects the base raster from the source to the target SRID into
                            // datenpaket2, writing tiffs to the prepared paths; on failure only
                            // the base package's protocol is copied to the log.
                            if (!datenpaket.Transformation(datenpaket2, ImportPaket.srid_quelle, ImportPaket.srid_ziel, tiffdateipfade_trans))
                            {
                                Prot.Meldungsliste.AddRange(datenpaket.Prot.Meldungsliste);
                                return false;
                            }

                        #region Metadaten
                        // The transformation tag records the SRIDs read back from both packages,
                        // so it shows what the tables actually hold.
                        tag = Allgemein.TagErstellen(1, 10, "", Guid.NewGuid().ToString(), datenpaket.Id_Guid, "Methode", "Transformation");
                        tag.sortierung = 10;
                        tag.p2name = "srid Quelle";
                        tag.p2wert = datenpaket.srid.ToString();
                        tag.p3name = "srid Ziel";
                        tag.p3wert = datenpaket2.srid.ToString();
                        Dbpg.ScriptAusführen(tag.get_InsertScriptFuerDatenpaketTags());
                        // From here on the transformed raster is the input for recalculation and
                        // rescaling.
                        toberechnenDP = datenpaket2;
                        #endregion
                        }
                        #endregion
                    }
                    #endregion
                    #endregion
                    #endregion

                    #region Neuberechnen, wenn gewünscht

                    // NVL treats a null formula like an empty one, so both skip recalculation.
                    if (SYVELIO.Allgemein.NVL(layer.Key._variable.Formel,"") == "")
                    {
                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Für die Variable " + layer.Key._variable.Name + " wurde keine Formel angegeben.\r\nDie Daten werden also nicht neu berechnet.\r\nEs wird keine Transformation ausgeführt.", true, true, 1));
                    }
                    else
                    {
                        datenpaket.NummerImStapel++;
                        // The suffix piece accumulates: "_trans_ber" after a transformation,
                        // otherwise "_ber", e.g. "_3_3_trans_ber" when both steps run.
                        namenszusatz = namenszusatz + "_ber";
                        suffix = "_" + layerindex.ToString() + "_" + datenpaket.NummerImStapel + namenszusatz;

                        tiffdateitransberaufpostgresServerFullName = new FileInfo(TiffExportPfad_pgServer + "VV_" + layername_exportlayer + suffix + ".tiff");
                        FileInfo[] tiffdateipfade_ber = erzeugetiffdateipfad(layername_exportlayer, suffix, tiffdateitransberaufpostgresServerFullName);

                        // vom oben transformierten Raster ausgehend
                        Console.WriteLine(ImportPaket.id_guid_importpaket);
                        // The recalculated package is created with the target SRID, hangs under
                        // the base package, and takes the MoRE-conformant unit rather than the
                        // original one.
                        datenpaket2 = new Raster_Datenpaket(layer.Key.IdentketteOhneLeerzeichen + suffix, null, datenpaket.Id_Guid, Dbpg, MDB, ImportPaket.srid_ziel, true);
                        datenpaket2.Index = datenpaket.NummerImStapel;
                        datenpaket2.Einheit = datenpaket.Einheit;
                        datenpaket2.Einheit_original = datenpaket.Einheit_original;

                        List<SYVELIO.Protokollierung.Ereignis> ereignisse;
                        // The formula is evaluated on the current chain raster, not necessarily
                        // the base one, and the result goes into datenpaket2; on failure the
                        // events returned through ereignisse are appended after the error entry.
                        if (!toberechnenDP.Raster_Rechner_1_Raster(datenpaket.Id_Guid, datenpaket2, layer.Key.IdentketteOhneLeerzeichen + suffix, layer.Key._variable.Formel, Prot.Meldungsliste,out ereignisse , tiffdateipfade_ber))
                        {
                            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler bei Funktion Raster_1_Raster_neuberechnen"));
                            Prot.Meldungsliste.AddRange(ereignisse);
                            return false;
                        }

                        #region Metadaten

                        // The recalculation is recorded twice with identical content and
                        // sortierung 22, once with 10 and once with 3 as second argument to
                        // TagErstellen.
                        tag = Allgemein.TagErstellen(1, 10, "", Guid.NewGuid().ToString(), datenpaket.Id_Guid, "Methode", "Neuberechnung aus 1 Raster");
                        tag.sortierung = 22;
                        tag.p2name = "Formel";
                        tag.p2wert = layer.Key._variable.Formel;
                        Dbpg.ScriptAusführen(tag.get_InsertScriptFuerDatenpaketTags());

                        tag = Allgemein.TagErstellen(1, 3, "", Guid.NewGuid().ToString(), datenpaket.Id_Guid, "Methode", "Neuberechnung aus 1 Raster");
                        tag.sortierung = 22;
                        tag.p2name = "Formel";
                        tag.p2wert = layer.Key._variable.Formel;
                        Dbpg.ScriptAusführen(tag.get_InsertScriptFuerDatenpaketTags());
                        #endregion

                        // Rescaling below starts from the recalculated raster.
                        toberechnenDP = datenpaket2;
                    }
                    #endregion

                    #region Neuskalieren, wenn gewünscht
                    // Rescaling is skipped when both axes already match the current
                    // resolution, or when both target values are empty.
                    if ((ImportPaket.aufloesung_rechts == Convert.ToDouble(ImportPaket.raum_rescale_x) && ImportPaket.aufloesung_hoch == Convert.ToDouble(ImportPaket.raum_rescale_y)) || (SYVELIO.Allgemein.NVL(ImportPaket.raum_rescale_x,"") == "" && SYVELIO.Allgemein.NVL(ImportPaket.raum_rescale_y,"") == ""))
                    {
                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Neue Auflösung ist leer oder identisch mit der voherigen Auflösung.\r\nEs wird keine Neuabtastung ausgeführt.", true, true, 1));
                    }
                    else
                    {
                        #region Neuskalieren
                        // The suffix piece is replaced by "_rescale", not appended to, so the
                        // rescaled raster's name does not show earlier steps, e.g. "_3_4_rescale".
                        datenpaket.NummerImStapel++;
                        namenszusatz = "_rescale";
                        suffix = "_" + layerindex.ToString() + "_" + datenpaket.NummerImStapel + namenszusatz;

                        tiffdateitransberaufpostgresServerFullName = new FileInfo(TiffExportPfad_pgServer + "VV_" + layername_exportlayer + suffix + ".tiff");
                        FileInfo[] tiffdateipfade_rescale = erzeugetiffdateipfad(layername_exportlayer, suffix, tiffdateitransberaufpostgresServerFullName);

                        Raster_Datenpaket dp = null;

                        // An empty target on one axis is filled with the current resolution of
                        // that axis, so rescaling only one axis keeps the other unchanged; this
                        // writes back into ImportPaket and stays set for later use of the import
                        // package.
                        if (SYVELIO.Allgemein.NVL(ImportPaket.raum_rescale_x,"") == "") ImportPaket.raum_rescale_x = ImportPaket.aufloesung_rechts.ToString();
                        if (SYVELIO.Allgemein.NVL(ImportPaket.raum_rescale_y,"") == "") ImportPaket.raum_rescale_y = ImportPaket.aufloesung_hoch.ToString();

                        try
                        {
                            // The rescaled package takes both its units from the current chain
                            // raster's MoRE-conformant unit and also hangs under the base package.
                            dp = new Raster_Datenpaket(layer.Key.IdentketteOhneLeerzeichen + suffix, null, datenpaket.Id_Guid, Dbpg, MDB, ImportPaket.srid_ziel, true);
                            dp.Index = datenpaket.NummerImStapel;
                            dp.Einheit = toberechnenDP.Einheit;
                            dp.Einheit_original = toberechnenDP.Einheit;
                        }
                        catch (Exception ex)
                        {
                            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Erstellen der Ziel-Rastertabellen zur Speicherung der Trafo-Ergebnisse\r\n" + ex, true, true, 1));
                            return false;
                        }
                        // Resamples the current chain raster into dp with the configured method
                        // and the x and y targets as strings, writing tiffs to the prepared paths.
                        if (!toberechnenDP.Rescale(dp, ImportPaket.raum_resampling_methode, ImportPaket.raum_rescale_x, ImportPaket.raum_rescale_y, tiffdateipfade_rescale))
                        {
                            // On both the failure and the success path it is the base package's
                            // protocol that is copied into this file's log.
                            Prot.Meldungsliste.AddRange(datenpaket.Prot.Meldungsliste);
                            return false;
                        }

                        Prot.Meldungsliste.AddRange(datenpaket.Prot.Meldungsliste);

                        #region Metadaten

                        // The rescaling is recorded as two tags, level 10 and level 3, both with
                        // sortierung 12, holding the method and the new resolution as "x bzw y".
                        tag = Allgemein.TagErstellen(1, 10, "", Guid.NewGuid().ToString(), datenpaket.Id_Guid, "Methode", "Neuskalierung");
                        tag.sortierung = 12;
                        tag.p2name = "Rescaling-Methode";
                        tag.p2wert = ImportPaket.raum_resampling_methode;
                        tag.p3name = "neue Auflösung x bzw y";
                        tag.p3wert = ImportPaket.raum_rescale_x + " bzw " + ImportPaket.raum_rescale_y;
                        Dbpg.ScriptAusführen(tag.get_InsertScriptFuerDatenpaketTags());

                        tag = Allgemein.TagErstellen(1, 3, "", Guid.NewGuid().ToString(), datenpaket.Id_Guid, "Methode", "Neuskalierung");
                        tag.sortierung = 12;
                        tag.p2name = "Rescaling-Methode";
                        tag.p2wert = ImportPaket.raum_resampling_methode;
                        tag.p3name = "neue Auflösung x bzw y";
                        tag.p3wert = ImportPaket.raum_rescale_x + " bzw " + ImportPaket.raum_rescale_y;
                        Dbpg.ScriptAusführen(tag.get_InsertScriptFuerDatenpaketTags());
                        #endregion

                        toberechnenDP = dp;
                        #endregion
                    }
                    #endregion

                    #region Datenverknüpfung & Metadaten
                    // Registers a data-set entry of raster type "r" named after the layer, with
                    // the final SRID and output path, linking the base package as successor of the
                    // import package; its own messages are appended on failure.
                    if (!Allgemein.t_datenpakete_neuerDS_und_t_datenpakete_abfolge_neueVerknüpfung(layer.Key.IdentketteOhneLeerzeichen, "r", ImportPaket.get_SRID_final().ToString(), Ausgabepfad, new List<string> { datenpaket.Id_Guid }, new List<string> { ImportPaket.id_guid_importpaket }, MDB, Dbpg, out var meldungsliste))
                    {
                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "3998 - Fehler bei t_datenpakete_neuerDS_und_t_datenpakete_abfolge_neueVerknüpfung/Layer " + layerindex.ToString()));
                        Prot.Meldungsliste.AddRange( meldungsliste);
                        return false;
                    }

                    List<string> InsertScripteSets = new List<string>();
                    // For each data format of the base package the insert script is logged before
                    // set_tabellen_sql runs, while the script collected for execution is read
                    // after it.
                    foreach (KeyValuePair<string, Allgemein.Tabelle_oder_Datei> set in datenpaket.Datenformate)
                    {
                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, set.Key + "\r\n  " + set.Value.get_INSERT_Script()));
                        set.Value.set_tabellen_sql();
                        InsertScripteSets.Add(set.Value.get_INSERT_Script());
                    }

                    // All collected insert scripts are run as one batch; on failure the last
                    // script in the list is quoted as example and the database messages are
                    // appended.
                    if (!Dbpg.ScripteAusführen(InsertScripteSets))
                    {
                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "3915 - Fehler Ausführen von Scripte (zB " + InsertScripteSets.Last() + "/Layer " + layerindex.ToString()));
                        Prot.Meldungsliste.AddRange(this.Dbpg.Meldungsliste);
                        return false;
                    }

                    // Metadaten aktualisieren

                    string msg = this.MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Kommentare > Datenpakete > Metadaten"]["Wert"];
                    // The note text read from the MDB parameter table is logged under its own
                    // heading.
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Ü2","Hinweis zur Ablage der Metadaten zu einem Datenpaket"));
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, msg));

                    // Metadata and statistics are first refreshed on the base raster table, then
                    // copied to its geometry table, tiff table and tiff file; each call's messages
                    // are logged and the first failing call ends the layer, leaving its report in
                    // the out parameter.
                    erfolgUndMeldungen =datenpaket.PGRasterTabelle.Aktualisiere_RasterMetadaten(MDB);
                    Prot.Meldungsliste.AddRange(erfolgUndMeldungen.Meldungen);
                    if (!erfolgUndMeldungen.Status) return false;

                    erfolgUndMeldungen = datenpaket.PGRasterTabelle.Aktualisiere_RasterStatistik(MDB);
                    Prot.Meldungsliste.AddRange(erfolgUndMeldungen.Meldungen);
                    if (!erfolgUndMeldungen.Status) return false;

                    erfolgUndMeldungen = datenpaket.PGRasterTabelle.KopiereMetadatenNach(datenpaket.PGGeometrieTabelle, MDB);
                    Prot.Meldungsliste.AddRange(erfolgUndMeldungen.Meldungen);
                    if (!erfolgUndMeldungen.Status) return false;

                    erfolgUndMeldungen = datenpaket.PGRasterTabelle.KopiereStatistikNach(datenpaket.PGGeometrieTabelle, MDB);
                    Prot.Meldungsliste.AddRange(erfolgUndMeldungen.Meldungen);
                    if (!erfolgUndMeldungen.Status) return false;

                    erfolgUndMeldungen = datenpaket.PGRasterTabelle.KopiereMetadatenNach(datenpaket.PGTiffTabelle, MDB);
                    Prot.Meldungsliste.AddRange(erfolgUndMeldungen.Meldungen);
                    if (!erfolgUndMeldungen.Status) return false;

                    erfolgUndMeldungen = datenpaket.PGRasterTabelle.KopiereStatistikNach(datenpaket.PGTiffTabelle, MDB);
                    Prot.Meldungsliste.AddRange(erfolgUndMeldungen.Meldungen);
                    if (!erfolgUndMeldungen.Status) return false;

                    erfolgUndMeldungen = datenpaket.PGRasterTabelle.KopiereMetadatenNach(datenpaket.TiffDatei, MDB);
                    Prot.Meldungsliste.AddRange(erfolgUndMeldungen.Meldungen);
                    if (!erfolgUndMeldungen.Status) return false;

                    erfolgUndMeldungen = datenpaket.PGRasterTabelle.KopiereStatistikNach(datenpaket.TiffDatei, MDB);
                    Prot.Meldungsliste.AddRange(erfolgUndMeldungen.Meldungen);
                    if (!erfolgUndMeldungen.Status) return false;
                    #endregion
                }
                // Reached only when every performed step and every metadata call succeeded.
                return true;
            }

            /// <summary>
            /// Builds the pair of tiff paths for one step: index 0 is the server path from the
            /// TiffExportPfad_pgServer property plus "VV_", stem, suffix and ".tiff"; index 1 puts
            /// the given server file's name into the local copy folder.
            /// </summary>
            public FileInfo[] erzeugetiffdateipfad(string tiffdateiname_stamm, string Suffix, FileInfo tiffdateitransberaufpostgresServer)
            {
                // A missing trailing backslash is appended to the property itself, so the local
                // folder stays normalised for all later calls.
                if (!TiffKopienPfad_Lokal.EndsWith("\\"))
                {
                    TiffKopienPfad_Lokal = TiffKopienPfad_Lokal + "\\";
                }
                return new FileInfo[2] { new FileInfo(TiffExportPfad_pgServer + "VV_" + tiffdateiname_stamm + Suffix + ".tiff"), new FileInfo(TiffKopienPfad_Lokal + tiffdateitransberaufpostgresServer.Name) };
            }
            public GeogrBereich Geobereich 
            {
                get
                {
                    return _geobereich;
                }
                set
                {
                    _geobereich = value;
                }
            }
            public Dictionary<string, Dimension> Dimensionen 
            {
                get
                {
                    return _dimensionen;
                }
                set
                {
                    _dimensionen = value;
                }
            }
            public Raster_Importdatei.Importpaket_Raster ImportPaket 
            {
                get
                {
                    return _importpaket;
                }
                set
                {
                    _importpaket = value;
                }
            }
            /// <summary>
            /// Read-only view of the per-subset triple lists; callers can change the dictionary's
            /// content but cannot replace it.
            /// </summary>
            public Dictionary<SubsetDef, List<Raster_Datenpaket.Triple>> Koowert_tripleliste
            {
                get
                {
                    return _koowert_tripleliste;
                }
            }
            /// <summary>
            /// Both path properties can only be set from inside the assembly; the server path is
            /// concatenated without a separator, so it has to end with one itself.
            /// </summary>
            public string TiffExportPfad_pgServer { get; internal set; }
            public string TiffKopienPfad_Lokal { get; internal set; }
            public partial class Importpaket_Raster : VV.Importdatei.Importpaket
            {
                /// <summary>
                /// Created by either constructor from the import file given to it.
                /// </summary>
                VariablenbereichRaster _bereich_variablen_raster;

                int _von_hoch_index;
                int _von_rechts_index;
                double _delta_rechts;
                int _bis_rechts_index;
                double _delta_hoch;
                int _bis_hoch_index;
                string _zeitachsenname;
                double _aufloesung_zeit;
                string _zeitbereich_name;

                double _aufloesung_hoch;
                double _aufloesung_rechts;
                string _aufloesung_zeit_einheit;
                string _aufloesung_zeit_einheit_neu;
                int _index_end;
                int _index_start;

                string _zeit_aggregierung_bezeichnungen;
                string _zeit_aggregierung_einheit;
                int _wdh_anzahl;
                string _wdh_intervall_benennungsmuster;
                int _wdh_intervall_templatekette;
                string _wdh_intervall_templatekette_einheit;
                string _zeit_aggregierung_methode;
                string _raum_regel_ungueltige_werte;
                string _zeit_regel_ungueltige_werte;
                double _ungueltiger_wert;

                string _zeitbereich;
                string _id_guid_variablenbereich;
                string _var_aggregierung_methode;
                /// <summary>
                /// Each constructor binds the package to one kind of import file, netCDF here, and
                /// builds the raster variable range from it; the connections are also stored again
                /// after the base constructor.
                /// </summary>
                public Importpaket_Raster(SYVELIO.Datenbankfunktionen.postgres dbpg, SYVELIO.Datenbankfunktionen.mdb mdb, Ncdf_Raster_Importdatei vorvncdfimportdatei) : base(dbpg, mdb)
                {
                    this.Dbpg = dbpg;
                    this.MDB = mdb;
                    Ncdfimpdatei = vorvncdfimportdatei;
                    _bereich_variablen_raster = new VariablenbereichRaster(Dbpg, MDB, Ncdfimpdatei);
                }
                /// <summary>
                /// GeoTIFF counterpart of the constructor above: the import file is stored in
                /// Geotiffimpdatei and the raster variable range is built from it.
                /// </summary>
                public Importpaket_Raster(SYVELIO.Datenbankfunktionen.postgres dbpg, SYVELIO.Datenbankfunktionen.mdb mdb, GeoTiff_Raster_Importdatei vorvgeotiffimportdatei) : base(dbpg, mdb)
                {
                    this.Dbpg = dbpg;
                    this.MDB = mdb;
                    Geotiffimpdatei = vorvgeotiffimportdatei;
                    _bereich_variablen_raster = new VariablenbereichRaster(Dbpg, MDB, Geotiffimpdatei);
                }
            }

        }
    }
}
