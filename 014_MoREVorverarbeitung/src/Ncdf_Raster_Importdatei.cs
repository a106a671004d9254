/*
 * Reads a NetCDF raster file through the Microsoft Research scientific DataSet library and turns
 * its content into database rows and aggregated raster subsets. Öffnen catalogs the file's
 * dimensions, variables and global metadata as a tag hierarchy under ID_Guid and returns SQL
 * insert statements, including one channel row per coordinate value of every dimension variable.
 * SubsetsErzeugen loads an import package and its variable range, then calls nc_LeseDaten once per
 * variable. nc_LeseDaten builds the spatial index ranges and, through Zeitbereiche_erstellen, the
 * time ranges, reads every pixel over every time range, aggregates the values and collects (right,
 * high, value) triples per subset in Koowert_tripleliste. Each collected triple list then goes to
 * SubsetsDatenfestschreiben, and a false result at any stage stops the chain, with Prot.Status and
 * Prot.Meldungsliste carrying the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Research.Science.Data.Imperative;

using MoRE;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// NetCDF-specific import file: Öffnen catalogs the file into tags and insert scripts, while
    /// SubsetsErzeugen, nc_LeseDaten and Zeitbereiche_erstellen read and aggregate pixel values per
    /// import package.
    /// </summary>
    public class Ncdf_Raster_Importdatei: VV.Raster_Importdatei
    {
        /// <summary>
        /// Set only by Öffnen and exposed through NCDataSet; stays null until Öffnen has opened the
        /// file successfully. nc_LeseDaten opens its own separate DataSet and does not use this
        /// field.
        /// </summary>
        private Microsoft.Research.Science.Data.DataSet _nc;
        /// <summary>
        /// Backing field of the Zeitbereiche property; this class assigns it only through that
        /// property's internal setter.
        /// </summary>
        private List<ZeitBereich> _zeitbereiche;

        /// <summary>
        /// Filled by Öffnen with one entry per coordinate variable, keyed by the variable name.
        /// Öffnen adds to it without clearing it first, so a second Öffnen pass on the same
        /// instance reaches Add with an existing key and throws ArgumentException.
        /// </summary>
        Dictionary<string, Dimensionsbereich> _dimpaket = new Dictionary<string, Dimensionsbereich>();

        /// <summary>
        /// File-based constructor: after the base call it sets identifier and file again and starts
        /// with an empty tag list. Unlike the database constructor, it creates no
        /// Importpaket_Raster.
        /// </summary>
        public Ncdf_Raster_Importdatei(string bezeichner, FileInfo importdatei)
            : base(bezeichner, importdatei)
        {
            Bezeichner = bezeichner;
            Datei = importdatei;
            Tagliste = new List<Allgemein.tag>();
        }

        /// <summary>
        /// Database constructor: stores both connections and builds an Importpaket_Raster bound to
        /// this instance, which SubsetsErzeugen and nc_LeseDaten read their settings from. It does
        /// not assign Datei, which Öffnen, nc_LeseDaten and SubsetsErzeugen read.
        /// </summary>
        public Ncdf_Raster_Importdatei(SYVELIO.Datenbankfunktionen.mdb mdbe, SYVELIO.Datenbankfunktionen.postgres dbpg)
            : base(mdbe, dbpg)
        {
            MDB = mdbe;
            Dbpg = dbpg;
            Tagliste = new List<Allgemein.tag>();
            ImportPaket = new Importpaket_Raster(Dbpg, MDB, this);
        }
        /// <summary>
        /// Öffnet eine NetCDF-Datei und extrahiert die enthaltenen Datensätze
        /// </summary>
        /// <returns>Liste der Insert-Statements</returns>
        public List<string> Öffnen()
        {
            // Used only in the global-metadata loop near the end of this method.
            Allgemein.tag tag;
            try
            {
                // Opening read-only keeps the source file unchanged. On failure the user sees a
                // message and the method returns null instead of a list, so callers must test for
                // null before using the result.
                _nc = Microsoft.Research.Science.Data.DataSet.Open(Datei.FullName, Microsoft.Research.Science.Data.ResourceOpenMode.ReadOnly);
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen("Netcdf-Datei " + Datei.FullName + "\r\nkonnte nicht geöffnet werden\r\n\r\n" + ex);
                return null;
            }

            // Clearing first keeps tags from an earlier call out of the insert scripts built at
            // the end, because the final loop converts the whole Tagliste.
            Tagliste.Clear();

            List<string> insertstatements = new List<string>();
            // Collects dimension names so the variable loop can tell coordinate variables (same
            // name as a dimension) from data variables.
            List<string> InsertDimensionen = new List<string>();

            foreach (Microsoft.Research.Science.Data.Dimension d in _nc.Dimensions)
            {
                // Each dimension becomes a level-2 tag (object type 1) under this file's ID_Guid,
                // with a level-3 child holding its length; for example a dimension "time" of
                // length 120 yields the child Arraygröße = 120.
                string id_gu = Guid.NewGuid().ToString();

                Tagliste.Add(Allgemein.TagErstellen(ebene: 2, objekttyp: 1, datentyp: "", id_guid: id_gu, id_upper: ID_Guid, p1name: d.Name, p1wert: ""));
                Tagliste.Add(Allgemein.TagErstellen(ebene: 3, objekttyp: 7, datentyp: "int", id_guid: Guid.NewGuid().ToString(), id_upper: id_gu, p1name: "Arraygröße", p1wert: d.Length.ToString()));

                InsertDimensionen.Add(d.Name);
            }

            foreach (Microsoft.Research.Science.Data.Variable var in _nc.Variables)
            {
                // Data variables, whose names match no dimension, get their own level-2 tag
                // (object type 2) with children for missing value, version, rank, ID and every
                // metadata entry.
                if (!InsertDimensionen.Contains(var.Name))
                {
                    string id_gu = Guid.NewGuid().ToString();
                    Tagliste.Add(Allgemein.TagErstellen(ebene: 2, objekttyp: 2, datentyp: "", id_guid: id_gu, id_upper:ID_Guid, p1name: var.Name, p1wert: ""));
                    // Reading the missing value is wrapped in an empty catch, so if it throws,
                    // only that child tag is skipped and the variable is still cataloged.
                    try
                    {
                        Tagliste.Add(Allgemein.TagErstellen(ebene: 3, objekttyp: 7, datentyp: "string", id_guid: Guid.NewGuid().ToString(), id_upper: id_gu, p1name: "MissingValue", p1wert: var.MissingValue.ToString()));
                    }
                    catch { }
                    Tagliste.Add(Allgemein.TagErstellen(ebene: 3, objekttyp: 7, datentyp: "string", id_guid: Guid.NewGuid().ToString(), id_upper: id_gu, p1name: "Version", p1wert: var.Version.ToString()));
                    Tagliste.Add(Allgemein.TagErstellen(ebene: 3, objekttyp: 7, datentyp: "string", id_guid: Guid.NewGuid().ToString(), id_upper: id_gu, p1name: "Rang", p1wert: var.Rank.ToString()));
                    Tagliste.Add(Allgemein.TagErstellen(ebene: 3, objekttyp: 7, datentyp: "int", id_guid: Guid.NewGuid().ToString(), id_upper: id_gu, p1name: "ID", p1wert: var.ID.ToString()));
                    // Every metadata entry becomes a child tag with its value as text; a null
                    // metadata value would throw NullReferenceException at ToString.
                    foreach (KeyValuePair<string, object> md in var.Metadata)
                    {
                        Tagliste.Add(Allgemein.TagErstellen(ebene: 3, objekttyp: 7, datentyp: "", id_guid: Guid.NewGuid().ToString(), id_upper: id_gu, p1name: md.Key, p1wert: md.Value.ToString()));
                    }
                }
                /* INSERTSCRIPT mit den Kanalwerten */
                else if (InsertDimensionen.Contains(var.Name))
                {
                    // Finds the tag created for the dimension of the same name. Dimension tags are
                    // added before any variable tags, so First returns the dimension tag even when
                    // a later tag carries the same p1name; the match always exists because this
                    // branch runs only for names in InsertDimensionen.
                    string upper_id = Tagliste.Where(t => t.p1name == var.Name).Select(t => t.id_guid).First().ToString();
                    // Loads the entire coordinate array of this dimension variable from the file
                    // so every coordinate value can be written as a channel row.
                    Dimensionsbereich DimBereich = new Dimensionsbereich();
                    DimBereich.ScDatVariable = var;
                    DimBereich.LeseWertearrayGesamtAusNC(_nc);

                    int index = 0;
                    // index is the position in the coordinate array, stored with each value so
                    // channels can later be looked up by index.
                    foreach (double difacWert in DimBereich.Wertarray_gesamt)
                    {
                        // One INSERT into vv_daten.t_kanaele per coordinate value. The
                        // comma-to-dot replacement turns a culture-formatted number into an SQL
                        // literal; for example 52,5 from a German culture becomes 52.5.
                        insertstatements.Add("INSERT INTO vv_daten.t_kanaele (id_guid, id_upper, wert, index) VALUES " +
                            "('" + Guid.NewGuid().ToString() + "'," + "'" + upper_id + "'" + "," + Regex.Replace(difacWert.ToString(), ",", ".") + "," + index.ToString() + ");");

                        index++;
                    }

                    // Metadata of a coordinate variable is attached to its dimension tag
                    // (upper_id) rather than to a tag of its own; NVL substitutes an empty string
                    // as a fallback value.
                    foreach (KeyValuePair<string, object> md in var.Metadata)
                    {
                        Tagliste.Add(Allgemein.TagErstellen(3, 7, "", Guid.NewGuid().ToString(), upper_id.ToString(), md.Key, SYVELIO.Allgemein.NVL(md.Value.ToString(), "")));
                    }

                    // Keyed by variable name; a duplicate name makes Add throw.
                    _dimpaket.Add(var.Name, DimBereich);
                }
            }

            foreach (KeyValuePair<string, object> md in _nc.Metadata)
            {
                // Global attributes become level-2 tags (object type 3) directly under ID_Guid;
                // the placeholder name and value are overwritten on the next line by
                // set_NameundWert.
                tag = Allgemein.TagErstellen(ebene: 2, objekttyp: 3, datentyp: null, id_guid: Guid.NewGuid().ToString(), id_upper: ID_Guid, p1name: "dummyname", p1wert: "dummywert");
                tag.set_NameundWert(md.Key, md.Value.ToString());
                Tagliste.Add(tag);                
            }

            // Tag inserts are appended after all channel inserts, so the returned list holds the
            // t_kanaele rows first and then the tags in creation order.
            foreach (Allgemein.tag t in Tagliste)
            {
                insertstatements.Add(t.get_InsertScriptFuerDatenpaketTags());
            }

            return insertstatements;

        }
        /// <summary>
        /// Liest für einen Datensatz die Daten des gewählten Raum- und Zeitbereichs in die Tripleliste ein
        /// </summary>
        /// <param name="Datenvariablenname">Der Vanriablenname für den zu importierenden Datensatz</param>
        /// <param name="RDimName">String - Dimension Rechts</param>
        /// <param name="HDimName">String - Dimension Hoch</param>
        /// <param name="ZDimName">String - Dimension Zeitkanal</param>
        /// <param name="ungültigerwert">Ungültiger Wert innerhalb des zu importierenden Datenpakets</param>
        /// <returns>bool</returns>
        public bool nc_LeseDaten(string Datenvariablenname, string RDimName, string HDimName, string ZDimName, double ungültigerwert)
        {
            Console.WriteLine(Datenvariablenname);
            // A fresh DataSet is opened for each call, independent of _nc, so this method can run
            // without Öffnen having been called.
            Microsoft.Research.Science.Data.DataSet nc = Microsoft.Research.Science.Data.DataSet.Open(Datei.FullName, Microsoft.Research.Science.Data.ResourceOpenMode.ReadOnly);

            // Global attributes are copied into a string table for the HTML protocol;
            // Dictionary.Add throws if a key appears twice.
            Dictionary<string, string> tabmeta = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> md in nc.Metadata)
            {
                tabmeta.Add(md.Key, md.Value.ToString());
            }
            HtmlProt.Body.Append(HtmlProtokollierung.Erstelle_Tabelle(überschrift: "Metadaten netcdf " + Bezeichner, inhaltdatatable: tabmeta, dateipfad: Datei.DirectoryName));

            UDV_LeseDimensionen(true, true);
            // These Dbpg.Status checks only show a message box; they do not stop the method.
            if (!Dbpg.Status) SYVELIO.MeldungsFenster.Zeigen("FEHLER"); // 2024-05-20
            /* über alle Dimensionen iterieren */

            foreach (KeyValuePair<string, Dimension> d in Dimensionen)
            {
                Console.WriteLine(d.Key);
                // Ranges are rebuilt on every call, so ranges from the previous variable in
                // SubsetsErzeugen do not carry over.
                d.Value.Bereiche = new Dictionary<string, Dimensionsbereich>();
                // Only the right and high axes get a single spatial range taken from the import
                // package; the time axis gets its ranges from Zeitbereiche_erstellen, and any
                // other dimension gets none.
                if (d.Key == RDimName || d.Key == HDimName)
                {
                    if (d.Key == RDimName)
                    {
                        Console.WriteLine(d.Key + " ist Rechtswert");
                        // First throws if the file has no variable with this name; the coordinate
                        // variable is stored so nc_LeseWertearrayGesamt can read it below.
                        d.Value.Name_nc = nc.Variables.Where(x => x.Name.Equals(RDimName)).First();
                        // The spatial unit is taken from the right axis's resolution unit and
                        // stored on the import package.
                        this.ImportPaket.raum_einheit = d.Value.Attributes.Auflösung_Einheit.Name;
                        // Right axis: a single range keyed "Y" with the package's right-axis index
                        // bounds and spatial rule for invalid values.
                        d.Value.Bereiche.Add("Y", new Dimensionsbereich());
                        // The dictionary was emptied just above, so First is the range that was
                        // just added.
                        d.Value.Bereiche.First().Value.regel_ungueltige_werte = ImportPaket.raum_regel_ungueltige_werte;
                        d.Value.Bereiche.First().Value.nametemp = ImportPaket.raumbereich;
                        d.Value.Bereiche.First().Value.von_index = ImportPaket.von_rechts_index;
                        d.Value.Bereiche.First().Value.bis_index = ImportPaket.bis_rechts_index;
                    }
                    else if (d.Key == HDimName)
                    {
                        if (!Dbpg.Status) SYVELIO.MeldungsFenster.Zeigen("FEHLER"); // 2024-05-20
                        Console.WriteLine(d.Key + " ist Hochwert");
                        d.Value.Name_nc = nc.Variables.Where(x => x.Name.Equals(HDimName)).First();
                        // High axis: a single range keyed "X" with the package's high-axis index
                        // bounds and the same spatial rule for invalid values.
                        d.Value.Bereiche.Add("X", new Dimensionsbereich());
                        d.Value.Bereiche.First().Value.regel_ungueltige_werte = ImportPaket.raum_regel_ungueltige_werte;
                        d.Value.Bereiche.First().Value.nametemp = ImportPaket.raumbereich;
                        d.Value.Bereiche.First().Value.von_index = ImportPaket.von_hoch_index;
                        d.Value.Bereiche.First().Value.bis_index = ImportPaket.bis_hoch_index;

                        if (!Dbpg.Status) SYVELIO.MeldungsFenster.Zeigen("FEHLER"); // 2024-05-20
                    }
                }
                else if (d.Key == ZDimName)
                {
                    if (!Dbpg.Status) SYVELIO.MeldungsFenster.Zeigen("FEHLER"); // 2024-05-20
                    Console.WriteLine(d.Key + " ist Zeitkanal");
                    // First throws if the file has no variable named after the time dimension.
                    d.Value.Name_nc = nc.Variables.Where(x => x.Name.Equals(ZDimName)).First();

                    // Zeitbereiche_erstellen returns null on failure and sets Prot.Status to
                    // false; the check below returns false before a null Bereiche is used.
                    d.Value.Bereiche = Zeitbereiche_erstellen(d);

                    if (!Prot.Status || !Dbpg.Status)
                    {
                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Achtung, Datenbankstatus ist false! (6507)!"));
                        return false;
                    }
                }

                if (!Dbpg.Status) SYVELIO.MeldungsFenster.Zeigen("FEHLER"); // 2024-05-20
                // Reads the full coordinate array of every dimension, including dimensions other
                // than the three axes.
                d.Value.nc_LeseWertearrayGesamt(nc);
                if (!Dbpg.Status) SYVELIO.MeldungsFenster.Zeigen("FEHLER"); // 2024-05-20
                // Copies the last two database messages left by that read into the protocol; fewer
                // than two messages would make the index negative and throw
                // ArgumentOutOfRangeException.
                Prot.Meldungsliste.Add(d.Value.Dbpg.Meldungsliste[d.Value.Dbpg.Meldungsliste.Count - 2]);
                Prot.Meldungsliste.Add(d.Value.Dbpg.Meldungsliste[d.Value.Dbpg.Meldungsliste.Count - 1]);
            }
            
            // Console listing of every range of every dimension with its index and name bounds.
            foreach (KeyValuePair<string, Dimension> d in Dimensionen)
            {
                Console.WriteLine(d.Key);
                foreach (KeyValuePair<string, Dimensionsbereich> Bereich in d.Value.Bereiche)
                {
                    Console.WriteLine(Bereich.Key + " > " + Bereich.Value.nametemp +
                            " > Start bei Index " + Bereich.Value.von_index.ToString() + " (Name: " + Bereich.Value.von_name + ")" +
                            " bis Index " + Bereich.Value.bis_index.ToString() + " (Name: " + Bereich.Value.bis_name);
                }
            }

            double varwert = 0;
            // The variable's numeric ID is what GetData takes in nc_HoleVariablenWertAnStelle.
            int varid = nc.Variables[Datenvariablenname].ID;
            // Geobereich gets the index bounds from the single range of each spatial axis, set up
            // in the dimension loop.
            Geobereich.r_von_index = Dimensionen[RDimName].Bereiche.First().Value.von_index;
            Geobereich.r_bis_index = Dimensionen[RDimName].Bereiche.First().Value.bis_index;
            Geobereich.h_von_index = Dimensionen[HDimName].Bereiche.First().Value.von_index;
            Geobereich.h_bis_index = Dimensionen[HDimName].Bereiche.First().Value.bis_index;
            // The character class removes spaces, pipes, degree signs and hyphens before
            // lowercasing; for example "Nord-Ost 5°" becomes "nordost5".
            Geobereich.Name = Regex.Replace(ImportPaket.raumbereich, "[ |°|-]", "").ToLower();
            Geobereich.r_pixelwidth = ImportPaket.aufloesung_rechts;
            Geobereich.h_pixelheight = ImportPaket.aufloesung_hoch;
            // The spatial unit is read here from the high axis.
            Geobereich.raum_einheit = Dimensionen[HDimName].Attributes.Auflösung_Einheit.Name;

            
            string datenbereich = "";
            string zeitbereich = "";
            string geobereich = "";
            string zufallid = "";

            // Four characters of a new GUID, shared by every subset of this call, so subsets from
            // different calls get different keys.
            zufallid = Guid.NewGuid().ToString().Substring(1, 4);

            // Throws KeyNotFoundException if the variable is not part of the package's variable
            // range.
            datenbereich = ImportPaket.Variablenbereich_Raster.VariablenDesBereichs[Datenvariablenname].Bezeichner;
            geobereich = Geobereich.Name;
            
            // One subset key with an empty triple list is registered per time range before any
            // pixel is read; the pixel loop later finds these keys by their identifiers.
            foreach (KeyValuePair<string, Dimensionsbereich> ZeitbereichKandidat in Dimensionen[ZDimName].Bereiche)
            {
                zeitbereich = ZeitbereichKandidat.Value.Bezeichner;
                Koowert_tripleliste.Add(new SubsetDef(datenbereich, zeitbereich, geobereich, zufallid, ZeitbereichKandidat.Value, Geobereich, ImportPaket.Variablenbereich_Raster.VariablenDesBereichs[Datenvariablenname]), new List<Raster_Datenpaket.Triple>());
            }
            


            // Midpoint of the right-axis index range, used only for the console check below; for
            // example von 10 and bis 20 give 10 + 10/2 = 15.
            int pixel_rechts_theoretisch = System.Convert.ToInt32(Math.Floor(System.Convert.ToDouble(((Geobereich.r_von_index + (Geobereich.r_bis_index - Geobereich.r_von_index) / 2))))); // mitte
            int pixel_hoch_theoretisch = System.Convert.ToInt32(Math.Floor(System.Convert.ToDouble((Geobereich.h_von_index + (Geobereich.h_bis_index - Geobereich.h_von_index) / 2))));
            // The integer division picks the middle time range; 5 ranges give index 2, the third.
            // With no ranges ElementAt(0) throws.
            int Nummer_des_Zeitsubsets_zum_Prüfen = System.Convert.ToInt32(Math.Floor(System.Convert.ToDouble((Dimensionen[ZDimName].Bereiche.Count) / 2)));
            Dimensionsbereich TestZeitBereich = Dimensionen[ZDimName].Bereiche.Select(w => w.Value).ElementAt(Nummer_des_Zeitsubsets_zum_Prüfen);
            Console.WriteLine(TestZeitBereich.nametemp +
                    " > Start bei Index " + TestZeitBereich.von_index.ToString() + " (Name: " + TestZeitBereich.von_name + ")" +
                    " bis Index " + TestZeitBereich.bis_index.ToString() + " (Name: " + TestZeitBereich.bis_name);

            // Both spatial bounds are inclusive, and the right axis is the outer loop, so triples
            // are appended column by column, high index fastest within each column.
            for (int i_rylon = Geobereich.r_von_index; i_rylon <= Geobereich.r_bis_index; i_rylon++)
            {
                if (!Dbpg.Status) SYVELIO.MeldungsFenster.Zeigen("FEHLER"); // 2024-05-20
                int i_hxlat = 0;
                // Any exception inside the high-axis loop, such as a First that finds nothing,
                // sets Prot.Status to false and returns false without adding a protocol message.
                try
                {
                    for (i_hxlat = Geobereich.h_von_index; i_hxlat <= Geobereich.h_bis_index; i_hxlat++)
                    {
                        int ZeitbereichNummer = 0;

                        // For each pixel, every time range yields one aggregated value in its own
                        // subset list.
                        foreach (KeyValuePair<string, Dimensionsbereich> BereichDerDimension in Dimensionen[ZDimName].Bereiche)
                        {
                            List<double> datenpunkteOhneNulldaten = new List<double>();
                            datenpunkteOhneNulldaten.Clear();
                            double wert = 0;

                            
                            // A range of a single channel needs one read. Arguments go in the
                            // order time, high, right, so the data variable must have its
                            // dimensions in that order.
                            if (BereichDerDimension.Value.von_index == BereichDerDimension.Value.bis_index)
                            {
                                wert = nc_HoleVariablenWertAnStelle(nc, Datenvariablenname, varid, BereichDerDimension.Value.von_index, i_hxlat, i_rylon);
                                // -1.000099E+06 equals the -1000099 that
                                // nc_HoleVariablenWertAnStelle returns from its catch block; a
                                // stored value equal to it is handled the same way.
                                if (wert == -1.000099E+06)
                                {
                                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler bei varwert = nc_HoleVariablenWertAnStelle(nc, " + Datenvariablenname + ", " + varid.ToString() + ", " + i_hxlat.ToString() + ", " + i_rylon.ToString() + ");"));
                                    Prot.Status = false;
                                    return false;
                                }
                                datenpunkteOhneNulldaten.Add(wert);
                                // Prints one sample value, for the middle pixel in the middle time
                                // range, as a visual check.
                                if (i_hxlat == pixel_hoch_theoretisch
                                    && i_rylon == pixel_rechts_theoretisch
                                    && BereichDerDimension.Value.nametemp == TestZeitBereich.nametemp)
                                {
                                    Console.WriteLine("R: " + i_rylon.ToString() + " H: " + i_hxlat.ToString() + " T: " + BereichDerDimension.Value.von_index + " >>> " + wert.ToString());

                                }
                            }
                            else
                            {
                                // Every channel from von_index to bis_index inclusive is read; for
                                // example von 12 and bis 23 give 12 values for aggregation.
                                for (int i_ztime = BereichDerDimension.Value.von_index; i_ztime <= BereichDerDimension.Value.bis_index; i_ztime++)
                                {
                                    if (!Dbpg.Status) SYVELIO.MeldungsFenster.Zeigen("FEHLER"); // 2024-05-20
                                    wert = nc_HoleVariablenWertAnStelle(nc, Datenvariablenname, varid, i_ztime, i_hxlat, i_rylon);

                                    if (wert == -1.000099E+06)
                                    {
                                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler bei varwert = nc_HoleVariablenWertAnStelle(nc, " + Datenvariablenname + ", " + varid.ToString() + ", " + i_ztime.ToString() + ", " + i_hxlat.ToString() + ", " + i_rylon.ToString() + ");"));
                                        Prot.Status = false;
                                        return false;
                                    }
                                    datenpunkteOhneNulldaten.Add(wert);

                                }
                            }
                            if (!Dbpg.Status) SYVELIO.MeldungsFenster.Zeigen("FEHLER"); // 2024-05-20

                            // Aggregiere den Variablenwert an der stelle (Pixel) über die Zeit (aggregierung) mit der Vorschriftt der Aggregierungsmethode
                            // Aber: Behandle alternativ die ungültigen Werte je nach regel_ungueltige_werte und setze für ungültig einen Feststellwert: ungültigerwert
                            varwert = Allgemein.Berechnung.AggregiereListenwerte(datenpunkteOhneNulldaten, BereichDerDimension.Value.aggregierungsmethode, BereichDerDimension.Value.regel_ungueltige_werte, ungültigerwert);
                            // AggregiereListenwerte returning -99991 is handled as an aggregation
                            // failure. The message tells an empty method, or one containing
                            // "FEHLER", apart from other causes.
                            if (varwert == -99991)
                            {
                                string messages = "Fehler beim Aggregieren der Werte über die Zeit";
                                if (BereichDerDimension.Value.aggregierungsmethode == "" || BereichDerDimension.Value.aggregierungsmethode.ToUpper().Contains("FEHLER"))
                                    messages += "\r\nAggregierungsmethode für den Zeitbereich ist leer!\r\nBitte nachtragen unter Rasterdatensatz > Importpaket ";
                                else
                                    messages += "\r\nUnbekannter Fehler!\r\nBitte Einträge unter Rasterdatensatz > Importpaket / Zeitbereich prüfen.";
                                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, messages));
                                Prot.Status = false;
                                return false;
                            }
                            
                            // The key is rebuilt from the same four identifiers used at
                            // registration, and the lookup compares those identifiers one by one
                            // rather than using key equality.
                            SubsetDef ssdtemp = new SubsetDef(datenbereich, BereichDerDimension.Value.Bezeichner, geobereich, zufallid);
                            KeyValuePair<SubsetDef, List<Raster_Datenpaket.Triple>> schlüsselpaar = this.Koowert_tripleliste.Where(x => x.Key.Identifier1 == ssdtemp.Identifier1).Where(y => y.Key.Identifier2 == ssdtemp.Identifier2).Where(z => z.Key.Identifier3 == ssdtemp.Identifier3).Where(z => z.Key.Identifier4 == ssdtemp.Identifier4).First();
                            // The triple stores coordinate values, not indices: the channel whose
                            // Index equals the loop index supplies Wert. For example, right index
                            // 15 with channel value 7.25 gives an x of 7.25.
                            this.Koowert_tripleliste[schlüsselpaar.Key].Add(new Raster_Datenpaket.Triple(System.Convert.ToDouble(Dimensionen[RDimName].Kanäle.Where(x => x.Index == i_rylon).First().Wert), System.Convert.ToDouble(Dimensionen[HDimName].Kanäle.Where(x => x.Index == i_hxlat).First().Wert), varwert));
                            ZeitbereichNummer++;
                        }
                    }
                }
                catch(Exception)
                {
                    Prot.Status = false;
                    return false;
                }
            }
            if (!Dbpg.Status) SYVELIO.MeldungsFenster.Zeigen("FEHLER"); // 2024-05-20
            return true;
        }

        /// <summary>
        /// Es werden auf Basis der zur Verfügung stehenden Kanäle und vorgegebener Zeitbereiche die jeweils enthaltenen Zeitkanäle extrahiert
        /// </summary>
        /// <param name="d">KeyValuePair, Name und Dimension</param>
        /// <returns>Bereiche der Zeitdimension</returns>
        private Dictionary<string, Dimensionsbereich> Zeitbereiche_erstellen(KeyValuePair<string, Dimension> d)
        {
            // Resets the protocol status, so earlier failures don't count; any failure below sets
            // it to false and returns null, which nc_LeseDaten checks.
            Prot.Status = true;
            
            bool repeat = true;
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Zeitbereiche erstellen", false, true, 1));
            // An interval of 0 switches repetitions off whatever wdh_anzahl says.
            if (ImportPaket.wdh_intervall_templatekette == 0)
            {
                repeat = false;
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "wdh_intervall_templatekette = 0 = > es gibt keine Wiederholungen (keine templatekette)", false,true,2));
            }
            
            SYVELIO.Datumsfunktionen DatFunk = new SYVELIO.Datumsfunktionen();
            Einheit neu, alt;
            // Kanäle is indexed by position here, so the package's start and end indexes must lie
            // inside the channel list.
            string value_start = d.Value.Kanäle[ImportPaket.index_start].Name;
            string value_end = d.Value.Kanäle[ImportPaket.index_end].Name;
            double aufloesung = 0;
            Type datentyp = null;
            int index_start = ImportPaket.index_start;
            int index_end = ImportPaket.index_end;

            Console.WriteLine("Subsampling bei Dimension " + d.Key);
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Subsampling bei Dimension " + d.Key, false, true, 2));

            aufloesung = d.Value.Attributes.Auflösung;
            alt = d.Value.Attributes.Auflösung_Einheit;
            datentyp = d.Value.Attributes.Auflösung_Datentyp;
            // Target unit from the package: "keine" keeps the source unit, so Monat→Monat or
            // Tag→Tag applies, and "gewähltem Bereich" gives Unbekannt, meaning one range over the
            // chosen span.
            neu = new Einheit(ImportPaket.zeit_aggregierung_einheit);
            if (ImportPaket.zeit_aggregierung_einheit == "keine")
            {
                neu = alt;
            }
            if (ImportPaket.zeit_aggregierung_einheit == "gewähltem Bereich")
            {
                neu = new Einheit("Unbekannt");
            }
            DateTime Startdatum, Endedatum;
            string start ="";
            string ende = "";
            Console.WriteLine("Zeitbereiche werden über Subsampling erstellt!");
            Console.WriteLine("ALT > Auflösung " + aufloesung.ToString());
            Console.WriteLine("ALT > Auflösung_Einheit " + alt.Name);
            Console.WriteLine("ALT > Auflösung_Datentyp " + datentyp);

            Console.WriteLine("NEU > sampling_unit " + neu.Name);
            // Month data with an unknown target unit: one range from the start index to index_end.
            // ErstelleInitialZeitbereich must have added that range, because it is reached through
            // First.
            if (neu.IstUnbekannt() && alt.IstMonat())
            {
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Neue Einheit = Unbekannt ", false, true, 2));

                Console.WriteLine("neue Einheit ist unbekannt, alte Einheit ist Monat, Name des Zeitbereichs (aggregiert) ist : " + ImportPaket.zeitbereich_name);
                index_start = d.Value.ErstelleInitialZeitbereich(von: index_start);

                d.Value.Bereiche.First().Value.bis_index = index_end;
                // The start name read here is not used afterwards in this branch.
                start = d.Value.Kanäle_HoleNameZuIndex(sprungindex: index_start);
                d.Value.Bereiche.First().Value.bis_name = d.Value.Kanäle_HoleNameZuIndex(sprungindex: index_end);
                Prot.Meldungsliste.Add(d.Value.Dbpg.Meldungsliste.Last());
            }
            else if (neu.IstMonat() && alt.IstTag())
            {
                // Day data grouped into months: each pass turns the current range's start channel
                // name into a date and closes the range on the day before the next month.
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Neue Einheit = Monat ", false, true, 2));

                Console.WriteLine("Zusammenfassung von  " + alt + " (Auflösung: " + aufloesung.ToString() + ") -> " + neu);
                Console.WriteLine("Startwert (muss ein Datum sein) bei Index " + index_start.ToString() + ": " + value_start);
                //eine Reihe von Zeitkanalbereichen gleicher Größe wird erstellt
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Alte Einheit = Tag ", false, true, 2));
                index_start = d.Value.ErstelleInitialZeitbereich(index_start);
                // The first pass closes "Zeit 1", so the initial range must carry that key;
                // otherwise the lookup throws and the catch ends the loop.
                int z = 2;
                // Stops once the start index returned by BeginneBereich reaches index_end.
                while (index_start < index_end)
                {
                    start = d.Value.Kanäle_HoleNameZuIndex(sprungindex: index_start);
                    try
                    {
                        // Convert.ToDateTime parses with the current culture, so channel names
                        // must be dates in that format.
                        Startdatum = System.Convert.ToDateTime(start);
                    }
                    catch (Exception ex)
                    {
                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Zeitbereiche erstellen: Fehler beim Lesen des Startdatums.\r\n Es wurde versucht, den Wert '" + start + "' in ein Datum umzuwandeln.\r\n\r\nBitte prüfen Sie, ob unter 'Checkpunkte' der Punkt \r\n'Kanalbezeichnungen Zeitkanal erstellt?'\r\nerledigt ist.\r\n\r\n" + ex.ToString(), true, true, 1));
                        Prot.Status = false;
                        return null;
                    }
                    // Example: start 01.01.2000 gives Endedatum 01.02.2000 and ende "31.01.2000";
                    // Zeit 1 ends there and Zeit 2 begins at 01.02.2000.
                    Endedatum = Startdatum.AddMonths(1);
                    ende = geheXTageVor(Datum: Endedatum, v: -1);
                    try
                    {
                        d.Value.Bereiche["Zeit " + (z - 1).ToString()].BeendeBereich(EnddatumAlsString: ende, d: d.Value);
                        d.Value.Bereiche.Add("Zeit " + z.ToString(), new Dimensionsbereich());
                        index_start = d.Value.Bereiche["Zeit " + z.ToString()].BeginneBereich(startDatumNächstesIntervall: Endedatum, d: d.Value);
                        z++;
                    }
                    catch
                    {
                        // Any error while closing or opening a range silently ends the loop; the
                        // ranges built so far are kept.
                        break;
                    }

                    Console.WriteLine("neuer Wert: " + Endedatum.ToString() + " bei Index " + index_start.ToString());
                }
                // Removes the entry added last. After a normal loop exit that is the range begun
                // in the last pass, which was never closed.
                d.Value.Bereiche.Remove(d.Value.Bereiche.Last().Key);
            }
            else if (neu.IstMonat() && alt.IstMonat())
            {
                // Month to month: one range per channel, numbered from 1; for example indexes 3 to
                // 5 give Zeit 1 (3), Zeit 2 (4) and Zeit 3 (5).
                for (int prstat_index = index_start; prstat_index <= index_end; prstat_index++)
                {
                    Dimensionsbereich db = new Dimensionsbereich();
                    db.von_index = prstat_index;
                    db.bis_index = prstat_index;
                    db.von_name = d.Value.Kanäle_HoleNameZuIndex(sprungindex: db.von_index);
                    db.bis_name = d.Value.Kanäle_HoleNameZuIndex(sprungindex: db.bis_index);
                    d.Value.Bereiche.Add("Zeit " + (prstat_index - index_start + 1).ToString(), db);
                }
            }
            else if (neu.IstTag() && alt.IstTag())
            {
                // Day to day is rejected: an error is logged and null is returned.
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Die Ausgabe von Tageswerten ist aktuell nicht vorgesehen!", true, true, 1));
                Prot.Status = false;
                return null;
            }
            else if (neu.IstJahr() && alt.IstJahr())
            {
                /* 2024-05-09 */
                for (int prstat_index = index_start; prstat_index <= index_end; prstat_index++)
                {
                    // Year to year: one range per channel, numbered the same way as month to
                    // month.
                    Dimensionsbereich db = new Dimensionsbereich();
                    db.von_index = prstat_index;
                    db.bis_index = prstat_index;
                    db.von_name = d.Value.Kanäle_HoleNameZuIndex(sprungindex: db.von_index);
                    db.bis_name = d.Value.Kanäle_HoleNameZuIndex(sprungindex: db.bis_index);
                    d.Value.Bereiche.Add("Zeit " + (prstat_index - index_start + 1).ToString(), db);
                }
            }
            else if (neu.IstJahr() && alt.IstMonat())
            {
                // Month data grouped into a year: one range over the whole span, which must start
                // at a January channel and end at a December channel.
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("neue Einheit ist Jahr, alte Einheit ist Monat, Name des Zeitbereichs (aggregiert) ist : " + ImportPaket.zeitbereich_name));

                int erster_index = d.Value.ErstelleInitialZeitbereich(index_start);

                // The single range runs to index_end no matter how many months that covers.
                d.Value.Bereiche.First().Value.bis_index = index_end;
                start = d.Value.Kanäle_HoleNameZuIndex(sprungindex: erster_index);
                d.Value.Bereiche.First().Value.bis_name = d.Value.Kanäle_HoleNameZuIndex(sprungindex: index_end);
                Prot.Meldungsliste.Add(d.Value.Dbpg.Meldungsliste.Last());
                // Month names are expected to begin with a two-digit month number: "01" for the
                // first range's start, "12" for its end.
                if (!d.Value.Bereiche.First().Value.von_name.StartsWith("01") || !d.Value.Bereiche.First().Value.bis_name.StartsWith("12"))
                {
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Zeitbereiche erstellen: Sie möchten die Monatswerte jahresweise zusammenfassen.\r\nDazu muss der Bereichsbeginn des 1. Zeitbereichs der Januar und das Bereichsende der Dezember sein!", true, true, 1));
                    Prot.Status = false;
                    return null;
                }

                Console.WriteLine("Zusammenfassung von  " + alt + " (Auflösung: " + aufloesung.ToString() + ") -> " + neu);
                Console.WriteLine("Startwert bei Index " + index_start.ToString() + ": " + value_start);
            }
            else if (neu.IstJahr() && alt.IstTag())
            {
                // Day data grouped into years: the same loop as for months, stepping one year at a
                // time.
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("neue Einheit ist Jahr, alte Einheit ist Tag, Name des Zeitbereichs (aggregiert) ist : " + ImportPaket.zeitbereich_name));

                Console.WriteLine("Zusammenfassung von  " + alt + " (Auflösung: " + aufloesung.ToString() + ") -> " + neu);
                Console.WriteLine("Startwert (muss ein Datum sein) bei Index " + index_start.ToString() + ": " + value_start);
                //eine Reihe von Zeitkanalbereichen gleicher Größe wird erstellt
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Alte Einheit = Tag ", false, true, 2));
                // The loop starts at one less than the index returned by
                // ErstelleInitialZeitbereich.
                index_start = d.Value.ErstelleInitialZeitbereich(index_start) - 1;

                int z = 2;
                while (index_start < index_end)
                {
                    start = d.Value.Kanäle_HoleNameZuIndex(sprungindex: index_start);
                    try
                    {
                        Startdatum = System.Convert.ToDateTime(start);
                    }
                    catch (Exception ex)
                    {
                        Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Zeitbereiche erstellen: Fehler beim Lesen des Startdatums.\r\n Es wurde versucht, den Wert '" + start + "' in ein Datum umzuwandeln.\r\n\r\nBitte prüfen Sie, ob unter 'Checkpunkte' der Punkt \r\n'Kanalbezeichnungen Zeitkanal erstellt?'\r\nerledigt ist.\r\n\r\n" + ex.ToString(), true, true, 1));
                        Prot.Status = false;
                        return null;
                    }
                    // Example: start 01.01.2000 gives Endedatum 01.01.2001 and ende "31.12.2000".
                    Endedatum = Startdatum.AddYears(1);
                    ende = geheXTageVor(Datum: Endedatum, v: -1);
                    try
                    {
                        d.Value.Bereiche["Zeit " + (z-1).ToString()].BeendeBereich(EnddatumAlsString: ende, d: d.Value);
                        d.Value.Bereiche.Add("Zeit " + z.ToString(), new Dimensionsbereich());
                        index_start = d.Value.Bereiche["Zeit " + z.ToString()].BeginneBereich(startDatumNächstesIntervall: Endedatum, d: d.Value); 
                        z++ ;
                    }
                    catch
                    {
                        break;
                    }
                    
                    Console.WriteLine("neuer Wert: " + Endedatum.ToString() + " bei Index " + index_start.ToString());
                }
                // Drops the range begun in the last pass, as in the monthly branch.
                d.Value.Bereiche.Remove(d.Value.Bereiche.Last().Key);

                foreach (Dimensionsbereich db in d.Value.Bereiche.Values)
                {
                    Console.WriteLine("Bereich  " + db.von_index.ToString() + "-" + db.bis_index.ToString() + " bzw von " + db.von_name + "-" + db.bis_name + "; Auflösung: " + aufloesung.ToString() + ") -> " + neu.Name);
                }

                Console.WriteLine("Zusammenfassung von  " + alt.Name + " (Auflösung: " + aufloesung.ToString() + ") -> " + neu.Name);
            }
            else
            {
                // Every other unit pair logs that no conversion exists and returns null.
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Zeitbereiche erstellen: Umwandlung Zeiteinheiten nicht möglich (von " + alt.Name + " nach " + neu.Name + ")", true, true, 1));
                Prot.Status = false;
                return null;
            }

            //falls Bereichswiederholungen gewünscht sind - z.B. Rolle vorwärts
            Dictionary<string, Dimensionsbereich> ErgänzteBereiche = new Dictionary<string, Dimensionsbereich>();
            // Repeated ranges continue the numbering; with 12 base ranges the first repeat is
            // "Zeit 13".
            int NummerEinfuegend = d.Value.Bereiche.Count + 1;
            // Repeats go into a separate dictionary because adding to Bereiche while it is
            // enumerated below would throw InvalidOperationException; they are merged after the
            // loops.
            if (repeat && ImportPaket.wdh_anzahl > 0)
            {
                Console.WriteLine("Anzahl Wiederholungen" + ImportPaket.wdh_anzahl);
                Console.WriteLine(d.Key + " > " + d.Value.Bereiche.Count.ToString());
                Console.WriteLine("Nummerierung geht weiter bei " + NummerEinfuegend + 1);
                // Repeat i shifts each base range by interval × (i + 1); for example, unit Jahr,
                // interval 1 and count 2 turn 01.01.2000–31.12.2000 into copies for 2001 and 2002.
                for (int i = 0; i < ImportPaket.wdh_anzahl; i++)
                {
                    foreach (KeyValuePair<string, Dimensionsbereich> Dimensionsbereiche in d.Value.Bereiche)
                    {
                        if (ImportPaket.wdh_intervall_templatekette_einheit == "Jahr")
                        {
                            // Date shift: the range names are parsed as dates, shifted, cut back
                            // to the date part and mapped back to channel indexes by name.
                            Startdatum = System.Convert.ToDateTime(Dimensionsbereiche.Value.von_name).AddYears(ImportPaket.wdh_intervall_templatekette * (i + 1));
                            Endedatum = System.Convert.ToDateTime(Dimensionsbereiche.Value.bis_name).AddYears(ImportPaket.wdh_intervall_templatekette * (i + 1));
                            // String 'DD.MM.YYYY 00:00:00' -> String 'DD.MM.YYYY'
                            start = DatFunk.DatumsString_DDMMYYYY_hhmmss_nach_String_DDMMYYYY(Startdatum.ToString());
                            ende = DatFunk.DatumsString_DDMMYYYY_hhmmss_nach_String_DDMMYYYY(Endedatum.ToString());
                            Console.WriteLine("Suche Index von " + Startdatum.ToString());
                            Dimensionsbereich NeuerBereich = new Dimensionsbereich();
                            NeuerBereich.von_name = start;
                            NeuerBereich.bis_name = ende;
                            // Index lookup by formatted name, so the shifted dates must exist as
                            // channel names.
                            NeuerBereich.von_index = d.Value.Kanäle_HoleIndexZuName(start);
                            NeuerBereich.bis_index = d.Value.Kanäle_HoleIndexZuName(ende);


                            ErgänzteBereiche.Add("Zeit " + NummerEinfuegend.ToString(), NeuerBereich);
                            NummerEinfuegend++;
                        }
                        else if (ImportPaket.wdh_intervall_templatekette_einheit == "Monat")
                        {
                            Dimensionsbereich NeuerBereich = new Dimensionsbereich();
                            // Day data is shifted by calendar months; month data, in the next
                            // branch, is shifted by channel positions.
                            if (alt.IstTag())
                            {
                                Startdatum = System.Convert.ToDateTime(Dimensionsbereiche.Value.von_name).AddMonths(ImportPaket.wdh_intervall_templatekette * (i + 1));
                                Endedatum = System.Convert.ToDateTime(Dimensionsbereiche.Value.bis_name).AddMonths(ImportPaket.wdh_intervall_templatekette * (i + 1));
                                // String 'DD.MM.YYYY 00:00:00' -> String 'DD.MM.YYYY'
                                start = DatFunk.DatumsString_DDMMYYYY_hhmmss_nach_String_DDMMYYYY(Startdatum.ToString());
                                ende = DatFunk.DatumsString_DDMMYYYY_hhmmss_nach_String_DDMMYYYY(Endedatum.ToString());
                                Console.WriteLine("Suche Index von " + Startdatum.ToString());
                                NeuerBereich.von_name = start;
                                NeuerBereich.bis_name = ende;
                                NeuerBereich.von_index = d.Value.Kanäle_HoleIndexZuName(start);
                                NeuerBereich.bis_index = d.Value.Kanäle_HoleIndexZuName(ende);

                                ErgänzteBereiche.Add("Zeit " + NummerEinfuegend.ToString(), NeuerBereich);

                                NummerEinfuegend++;

                            }
                            else if (alt.IstMonat())
                            {
                                // Repeat i is shifted by interval*(i+1) channels. Example: interval
                                // 12 gives the first repeat an offset of 12 channels.
                                NeuerBereich.von_index = Dimensionsbereiche.Value.von_index + ((i + 1) * ImportPaket.wdh_intervall_templatekette);
                                // The shifted indexes must stay inside the channel list for the
                                // name lookups below.
                                NeuerBereich.bis_index = Dimensionsbereiche.Value.bis_index + ((i + 1) * ImportPaket.wdh_intervall_templatekette);
                                NeuerBereich.von_name = d.Value.Kanäle_HoleNameZuIndex(sprungindex: NeuerBereich.von_index);
                                NeuerBereich.bis_name = d.Value.Kanäle_HoleNameZuIndex(sprungindex: NeuerBereich.bis_index);

                                Dbpg.Abfrage(Name: "MonatsbezeichnungenTemplatekette", postgresScript: "SELECT schluessel, wert FROM vv_basis.t_auswahlfelder WHERE thema = 'Import > Bereiche > Auflösung > Einheiten > Bezeichnungsmuster > Monat > " + (ImportPaket.wdh_intervall_benennungsmuster ?? "").Replace("'", "''") + "'", NamePrimärschlüsselspalte: "schluessel");

                                ErgänzteBereiche.Add("Zeit " + NummerEinfuegend.ToString(), NeuerBereich);


                                NummerEinfuegend++;
                                Dbpg.AbfragenDict.Remove(key: "MonatsbezeichnungenTemplatekette");
                                Dbpg.Abfragen.Remove(key: "MonatsbezeichnungenTemplatekette");
                            }
                        }
                    }
                }
                // Repeats are appended only after all base ranges have been processed.
                foreach(KeyValuePair<string, Dimensionsbereich> dbnew in ErgänzteBereiche)
                {
                    d.Value.Bereiche.Add(dbnew.Key, dbnew.Value);
                }
            }
            else
            {
                Console.WriteLine("KEINE Wiederholungen bei Dimension " + d.Key);
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false,"KEINE Wiederholungen bei Dimension " + d.Key, false,true,1));
            }
            // Every range, repeats included, gets the package's time rule for invalid values and
            // its aggregation method, which nc_LeseDaten later passes to AggregiereListenwerte; an
            // empty method makes that aggregation fail.
            foreach (KeyValuePair<string, Dimensionsbereich> Dimensionsbereiche in d.Value.Bereiche)
            {
                Dimensionsbereiche.Value.regel_ungueltige_werte = ImportPaket.zeit_regel_ungueltige_werte;
                Dimensionsbereiche.Value.aggregierungsmethode = ImportPaket.zeit_aggregierung_methode;
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Nachbearbeitung Bereich " + Dimensionsbereiche.Key + " > " + Dimensionsbereiche.Value.nametemp + " > " + Dimensionsbereiche.Value.von_name + "/" + Dimensionsbereiche.Value.von_index.ToString() + " > " + Dimensionsbereiche.Value.bis_name + "/" + Dimensionsbereiche.Value.bis_index.ToString(),false,true,1));
                Console.WriteLine(Dimensionsbereiche.Key + " > " + Dimensionsbereiche.Value.nametemp + " > " + Dimensionsbereiche.Value.von_name + "/" + Dimensionsbereiche.Value.von_index.ToString() + " > " + Dimensionsbereiche.Value.bis_name + "/" + Dimensionsbereiche.Value.bis_index.ToString());
            }

            // For month targets, month labels come from t_auswahlfelder. The pattern is
            // zeit_aggregierung_bezeichnungen, or wdh_intervall_benennungsmuster through NVL, with
            // apostrophes doubled for the SQL literal.
            if (neu.IstMonat())
            {
                Dbpg.Abfrage(Name: "Monatsbezeichnungen", postgresScript: "SELECT schluessel, wert FROM vv_basis.t_auswahlfelder WHERE thema = 'Import > Bereiche > Auflösung > Einheiten > " +
                            "Bezeichnungsmuster > Monat > " + (SYVELIO.Allgemein.NVL(ImportPaket.zeit_aggregierung_bezeichnungen, ImportPaket.wdh_intervall_benennungsmuster) ?? "").Replace("'", "''") + "'", NamePrimärschlüsselspalte: "schluessel");
                foreach (KeyValuePair<string, Dimensionsbereich> ddd in d.Value.Bereiche)
                    ddd.Value.ErstelleNameAusVariableMonatUndJahr(dictionary: Dbpg.AbfragenDict["Monatsbezeichnungen"], zeiteinheit_neu: alt, bezeichnungsmuster: null);

                // The query result is removed after use so the name is free again for the next
                // call.
                Dbpg.AbfragenDict.Remove(key: "Monatsbezeichnungen");
                Dbpg.Abfragen.Remove(key: "Monatsbezeichnungen");
            }
            // An unknown target over month data uses a fixed label pattern instead of the package
            // setting.
            if (neu.IstUnbekannt() && alt.IstMonat())
            {
                Dbpg.Abfrage(Name: "Monatsbezeichnungen", postgresScript: "SELECT schluessel, wert FROM vv_basis.t_auswahlfelder WHERE thema = 'Import > Bereiche > Auflösung > Einheiten > " +
                            "Bezeichnungsmuster > Monat > jan, feb, ... dec'", NamePrimärschlüsselspalte: "schluessel");
                foreach (KeyValuePair<string, Dimensionsbereich> ddd in d.Value.Bereiche)
                    ddd.Value.ErstelleNameAusVariableMonatUndJahr(dictionary: Dbpg.AbfragenDict["Monatsbezeichnungen"], zeiteinheit_neu: alt, bezeichnungsmuster: null);

                Dbpg.AbfragenDict.Remove(key: "Monatsbezeichnungen");
                Dbpg.Abfragen.Remove(key: "Monatsbezeichnungen");
            }
            else if (neu.IstJahr() || neu.IstUnbekannt() && alt.IstJahr())
            {
                // The condition above groups as IstJahr or (IstUnbekannt and alt IstJahr). For
                // year source data the source unit is passed, and names come from the package
                // pattern without a lookup table.
                Einheit _neu = neu;
                if (alt.IstJahr()) _neu = alt;
                foreach (KeyValuePair<string, Dimensionsbereich> ddd in d.Value.Bereiche)
                    ddd.Value.ErstelleNameAusVariableMonatUndJahr(dictionary: null, zeiteinheit_neu: _neu, bezeichnungsmuster: ImportPaket.zeit_aggregierung_bezeichnungen);
            }

            foreach (Dimensionsbereich i in d.Value.Bereiche.Values)
            {
                Console.WriteLine(i.Bezeichner);
            }


            // Returns the Bereiche dictionary of the dimension itself, which nc_LeseDaten then
            // assigns back to the same property.
            return d.Value.Bereiche;
        }

        /// <summary>
        /// Ermittelt das vorangestellte Datum (ohne Uhrzeit)
        /// </summary>
        /// <param name="Datum">Datum of type DateTime</param>
        /// <param name="v">Anzahl Tage (wird nicht ausgewertet)</param>
        /// <returns>Datum des Vortags</returns>
        private string geheXTageVor(DateTime Datum, int v)
        {
            // Subtracts one day, formats with the current culture and strips the midnight time. In
            // a culture printing "DD.MM.YYYY hh:mm:ss", 01.02.2000 gives "31.01.2000"; other
            // formats keep their time part.
            return Regex.Replace(Datum.AddDays(-1).ToString(), " 00:00:00", "");
        }

        /// <summary>
        /// Holt an einer bestimmten Stelle (positionRange) innerhalb des Variablenbereichs (VariableName) bzw. des Datenpakets (variableid) den Wert
        /// </summary>
        /// <param name="nc">Der NetCDF-Datensatz (Microsoft.Research.Science.Data.DataSet)</param>
        /// <param name="Variablenname">Der Name der zu lernden Variable</param>
        /// <param name="variablenid">Die Id der Datenvariable</param>
        /// <param name="ieins">Index der Dimension 1 (int)</param>
        /// <param name="izwei">Index der Dimension 2 (int)</param>
        /// <param name="idrei">Index der Dimension 3 (int)</param>
        /// <returns>Variablenwert (double)</returns>
        public double nc_HoleVariablenWertAnStelle(Microsoft.Research.Science.Data.DataSet nc, string Variablenname, int variablenid, int ieins, int izwei, int idrei)
        {
            double varwert;
            // The type lookup is outside the try, so an unknown variable name throws to the caller
            // instead of returning the error value.
            Type type = nc.Variables[Variablenname].TypeOfData;

            try
            {
                // The element type name picks the GetData overload, and the value is widened to
                // double; the three index arguments go to GetData in the order given.
                switch (type.Name.ToUpper())
                {
                    case "INT16":
                        short dati16 = nc.GetData<short>(variablenid, ieins, izwei, idrei);
                        varwert = System.Convert.ToDouble(dati16);
                        break;
                    case "INT32":
                        int dati32 = nc.GetData<int>(variablenid, ieins, izwei, idrei);
                        varwert = System.Convert.ToDouble(dati32);
                        break;
                    case "INT64":
                        long dati64 = nc.GetData<long>(variablenid, ieins, izwei, idrei);
                        varwert = System.Convert.ToDouble(dati64);
                        break;
                    case "DOUBLE":
                        varwert = nc.GetData<double>(variablenid, ieins, izwei, idrei);
                        break;
                    default:
                        // Every type not listed above is read as float.
                        float datisingle = nc.GetData<float>(variablenid, ieins, izwei, idrei);
                        varwert = System.Convert.ToDouble(datisingle);
                        break;
                }

                return varwert;
            }
            catch (Exception ex)
            {
                // Errors show a message box and return -1000099, which nc_LeseDaten compares
                // against to detect a failed read.
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Holen des Variablenwerts an Stelle " + ieins.ToString() + "\r\n" + izwei.ToString() + "\r\n" + idrei.ToString() + "\r\n" + ex);
                return -1000099;
            }
        }


        /// <summary>
        /// Liest das Importpaket, lädt die Daten aller Variablen des Variablenbereichs und schreibt die daraus gebildeten Subsets fest.
        /// </summary>
        /// <param name="id_guid_exportpaket">id_guid_exportpaket</param>
        /// <returns>bool</returns>
        public bool SubsetsErzeugen(string id_guid_exportpaket)
        {
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Ü1", "SubsetsErzeugen(\"" + id_guid_exportpaket + "\")"));
            // Loads the import package for the given GUID; every later step reads its axis names,
            // index bounds, units and variable range.
            ImportPaket.Lesen(id_guid_exportpaket, Dbpg, MDB);
            List<SYVELIO.Protokollierung.Ereignis> Datenbankmeldungen;

            // Derived packages from earlier runs are deleted first; a failure is only logged and
            // processing continues.
            if (!ImportPaket.LöscheAbgeleiteteDatenpakete(out Datenbankmeldungen)) Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Unterstruktur zu Importpaket " + ImportPaket.id_guid_importpaket + " konnte nicht gelöscht werden"));
            Prot.Meldungsliste.AddRange(Datenbankmeldungen);

            // The first table is guarded by an empty catch, so a missing "Importdatenpaket" query
            // is skipped; the second table has no guard and throws if "Importpaketdetails" is
            // missing.
            try
            {
                HtmlProt.BodyElemente.Append(HtmlProtokollierung.Erstelle_Tabelle("Importdatenpaket:",
                    Dbpg.AbfragenDict["Importdatenpaket"].First().Value, Datei.DirectoryName));
            }
            catch(Exception)
            {

            }
            HtmlProt.BodyElemente.Append(HtmlProtokollierung.Erstelle_Tabelle("Importpaketdetails:",
                    Dbpg.AbfragenDict["Importpaketdetails"].First().Value, Datei.DirectoryName));

            Console.WriteLine(ImportPaket.ungueltiger_wert);
            // The loaded value is printed and then replaced with -9999, so every nc_LeseDaten call
            // below gets -9999 as the value for invalid points.
            ImportPaket.ungueltiger_wert = -9999;
            ImportPaket.Variablenbereich_Raster.LesenVariablenbereichRaster(id_guid_variablenbereich: ImportPaket.id_guid_variablenbereich);
            // Without the package's range variables there is nothing to read, so the database
            // messages are copied and the method returns false.
            if (!ImportPaket.Variablenbereich_Raster.LeseBereichsvariablenRasterImportpaket(id_variablenbereich: ImportPaket.id_guid_variablenbereich))
            {
                Prot.Meldungsliste.AddRange(ImportPaket.Dbpg.Meldungsliste);
                return false;
            }

            Prot.Schreibe();


            Console.WriteLine("Laden der Daten über den geographischen Bereich und die Zeitbereiche und die Variablen");
            // Variables are read one after another into the shared Koowert_tripleliste; the first
            // failed read ends the whole run.
            foreach (Variable v in ImportPaket.Variablenbereich_Raster.VariablenDesBereichs.Values)
            {
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(v.Name + " > " + v.Name + " > " + ImportPaket.rechtsachsename + " > " + ImportPaket.hochachsename + " > " + ImportPaket.zeitachsenname));

                Console.WriteLine(v.Einheit_original + " > " + v.Einheit);
                if (!nc_LeseDaten(Datenvariablenname: v.Name, RDimName: ImportPaket.rechtsachsename, HDimName: ImportPaket.hochachsename, ZDimName: ImportPaket.zeitachsenname, ungültigerwert: ImportPaket.ungueltiger_wert))
                {
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true,"nc_LeseDaten nicht erfolgreich! (3679)",false,true,1));
                    return false;
                }
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "nc_LeseDaten wurde erfolgreich ausgeführt!", false, true, 1));
            }



            // counter is 1-based and counts the subsets in the order they were added to
            // Koowert_tripleliste.
            int counter = 0;
            foreach (KeyValuePair<SubsetDef, List<Raster_Datenpaket.Triple>> tripleliste in this.Koowert_tripleliste)
            {
                Allgemein.ErfolgUndMeldungen jj = new Allgemein.ErfolgUndMeldungen();
                counter++;
                // Each subset's triples are written through SubsetsDatenfestschreiben; the first
                // failure copies the database messages and ends the run.
                if (!SubsetsDatenfestschreiben(tripleliste, counter, TiffExportPfad_pgServer, out jj))
                {
                    Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true,"Fehler bei SubsetsDatenfestschreiben"));
                    return false;
                }
            }
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("\r\nNcdfDatei/SubsetsErzeugen beendet\r\n"));
            return true;
        }

        /// <summary>
        /// Null until Öffnen has opened the file.
        /// </summary>
        public Microsoft.Research.Science.Data.DataSet NCDataSet
        {
            get { return _nc; }
        }

        public List<ZeitBereich> Zeitbereiche
        {
            get { return _zeitbereiche; }
            internal set { _zeitbereiche = value; }
        }
    }
}
