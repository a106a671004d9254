/*
 * Imports files into the database and removes what earlier imports left behind. The vector part
 * handles shapefiles, and the raster part handles NetCDF and GeoTIFF files. Most methods build SQL
 * statements in the shared Scripte list and run them in one batch through Dbpg.ScripteAusführen.
 * Named query results are read back from Dbpg.AbfragenDict. SQL templates come from
 * MDB.AbfragenDict["AllgParameter"], with PH01 replaced by the file's ID_Guid with single quotes
 * doubled. Messages collect in Dbpg.Meldungsliste and are copied into Prot.Meldungsliste or the
 * caller's list. Because of this, ID_Guid must be set before any template is filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYVELIO;
using static MoRE.Vorverarbeitung.Allgemein;
using System.IO;
using static SYVELIO.Protokollierung;
using static SYVELIO.Datenbankfunktionen;
using System.Data;
using System.Text.RegularExpressions;
using System.Timers;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// Stellt alle Dateien des import_und_vorbehandlungsprogramms bereit
    /// </summary>
    public partial class VV
    {

        #region Importdateien
        public partial class Importdatei
        {
              public partial class UDV_Unterstruktur
                {
                    /// <summary>
                    /// Loescht Unterstruktur.
                    /// </summary>
                    /// <param name="id_guid_datei"></param>
                    /// <param name="rasterodervektor"></param>
                    /// <param name="loeschdef"></param>
                    /// <param name="meldlisterein"></param>
                    /// <param name="meldlisteretour"></param>
                    /// <returns></returns>
                    public bool Löschen(string id_guid_datei, string rasterodervektor, string loeschdef, List<Ereignis> meldlisterein, out List<Ereignis> meldlisteretour)
                    {

                        // Stays false unless the deletion scripts run without error, so every
                        // early exit and every script failure reports false.
                        bool res = false;
                        // Both names point to the same list object, so every message added here is
                        // also visible through the caller's meldlisterein.
                        meldlisteretour = meldlisterein;


                        // zwecks Vereinfachung uebersetzen in zweiteiliges Kuerzel
                        string dim = "";
                        // Only "r" selects raster; any other value, including null or "R", selects
                        // the vector view. The result picks the view name, e.g. "r" gives
                        // vv_daten.v_raster_unterstruktur.
                        if (rasterodervektor == "r")
                        {
                            dim = "raster";
                        }
                        else
                            dim = "vektor";


                        // Scripte holen
                        meldlisteretour.Add(new Ereignis(false, "\r\nLöschscripte einlesen aus VIEW vv_daten.v_" + dim + "_unterstruktur:\r\n-----------------------\r\n", false, true, 1));
                        // bedingung is inserted unquoted into the IN list of the query, so each
                        // case supplies its own quoted SQL literals.
                        string bedingung;
                        try
                        {                            
                            // "geometriedaten" selects only rows of that deletion type, while
                            // "gesamt" selects both types. Any other value yields a literal that
                            // matches only rows whose loeschtyp equals it.
                            switch (loeschdef)
                            {
                                case "geometriedaten":
                                    {
                                        bedingung = "'geometriedaten'";
                                        break;
                                    }
                                case "gesamt":
                                    {
                                        bedingung = "'geometriedaten','gesamt'";
                                        break;
                                    }
                                default:
                                    {
                                        bedingung = "'FEHLER'";
                                        break;
                                    }
                            }

                            // Logs the chosen deletion types before the query runs, so the log
                            // shows them even if reading fails.
                            meldlisteretour.Add(new Ereignis(false, "\r\n***************\r\n** Löschtyp(en):\r\n***************\r\n", false, true, 1));
                            meldlisteretour.Add(new Ereignis(false, bedingung, false, true, 1));               


                            // Selects the deletion scripts of this file in their stored order. The
                            // row_number column idfuersofu is computed from the same order and
                            // serves as the key column of the query result.
                            string loeschscriptelesen = string.Format("SELECT " +
                                  "  \timpdatei, " +
                                  "   \ttyp, " +
                                  "\tscript, " +
                                  "\tloeschtyp, " +
                                  "\treihenfolge, " +
                                  "\trow_number() OVER (ORDER BY reihenfolge) AS idfuersofu " +
                                "FROM " +
                                  "\tvv_daten.v_" + dim + "_unterstruktur " +
                                "WHERE " +
                                  " \timpdatei = '{0}' " +
                                  "\tAND " +
                                  "\tloeschtyp IN (" +
                                  "  {1}" +
                                  "  ) " +
                                "ORDER BY " +
                                  "reihenfolge", (id_guid_datei ?? "").Replace("'", "''"), bedingung);

                            // Stores the rows under the name "LöschScript" in _dbpg.AbfragenDict,
                            // keyed by idfuersofu; the loop below reads them from there.
                            _dbpg.Abfrage("LöschScript", loeschscriptelesen, "idfuersofu");

                            // Moves the database messages into the caller's list and clears them
                            // at the source, so they are not reported a second time later.
                            meldlisteretour.AddRange(_dbpg.Meldungsliste);
                            _dbpg.Meldungsliste.Clear();
                            
                            // iteriere ueber alle gelesenen Scripte
                            meldlisteretour.Add(new Ereignis(false, "\r\n***************\r\n** auszuführende Löschscripte\r\n***************\r\n", false, true, 1));

                            // If no result is stored under "LöschScript", there are no scripts to
                            // collect, and only a message is added.
                            if (_dbpg.AbfragenDict.Where(y => y.Key == "LöschScript").Count() == 0)
                            {
                                meldlisteretour.Add(new Ereignis(false, "Es gibt keine zu löschenden Geometrien zu dieser Datei", false, true, 1));
                            }
                            else
                                foreach (var item2 in _dbpg.AbfragenDict["LöschScript"].Values)
                                {
                                        // Rows whose typ contains this text name a file in their
                                        // script column. The file path is kept apart from the SQL
                                        // statements and removed from disk below instead of being
                                        // executed.
                                        if (item2["typ"].Contains("importdatenpakete > tiff-Dateien") == true)
                                        {
                                            // Dateien nicht mit den ggf. vorhergehenden Scripten löschen. 
                                            // Zu löschende Dateien addieren zur Lise ZuLöschendeTiffdateien
                                            ZuLöschendeTiffdateien.Add(item2["script"]);
                                        }
                                        else
                                        {
                                            // alle zu löschenden Scriptbefehle sammeln
                                            loeschscripte.Add(item2["script"]);

                                            // Scriptausgaben sammeln fuer Ausgabezwecke
                                            meldlisteretour.Add(new Ereignis(false, item2["script"], false, true, 1));
                                        }
                                }
                        }
                        catch
                        {
                            // Any exception while building, querying or reading the rows ends the
                            // method with false before any file is deleted or any script runs.
                            meldlisteretour.Add(new Ereignis(false, "Löschscripte konnten nicht gelesen werden", false, true, 1));
                            return false;
                        }

                        // lösche die gerasterten Tiffdateien
                        meldlisteretour.Add(new Ereignis(false, "\r\n***************\r\n** zu löschende Dateien\r\n***************\r\n", false, true, 1));

                        // Test ob Dateien vorhanden
                        if (ZuLöschendeTiffdateien.Count() != 0)
                        {       
                                // The files are deleted before the SQL scripts run, so a later
                                // script failure does not bring them back.
                                foreach (var item in ZuLöschendeTiffdateien)
                                {
                                        // Each file has its own try block, so a file that cannot
                                        // be deleted is reported with its exception and the loop
                                        // moves on to the next one.
                                        try
                                        {                                                
                                                // The list entry is used as the path exactly as it
                                                // was read from the script column.
                                                File.Delete(item);
                                                meldlisteretour.Add(new Ereignis(false, item + "   wurde gelöscht", false, true, 1));
                                        }
                                        catch(Exception E)
                                        {                                                
                                                // A failed file deletion is only logged and does not
                                                // change the result; only the script run decides it.
                                                meldlisteretour.Add(new Ereignis(false, String.Format("ACHTUNG! Datei {0} konnte nicht gelöscht werden.\r\n{1}", item, E), false, true, 1));
                                        }                                        
                                }
                        }
                        else
                        {
                            // Reached when no row of the tiff type was collected.
                            meldlisteretour.Add(new Ereignis(false, "Es gibt keine zu löschenden Tiff-Dateien zu dieser Datei", false, true, 1));
                        }


                        
                        // Ausfuehren der Scripte
                        if (_dbpg.ScripteAusführen(loeschscripte) == false)
                        {
                            // Scriptfehler           
                            meldlisteretour.AddRange(_dbpg.Meldungsliste);
                            // Quotes the text of the last message in the list, which after the
                            // AddRange above is the last database message, if there was one. The
                            // event is built with true as its first argument.
                            meldlisteretour.Add(new Ereignis(true, "Ausführen der Löschscripte NICHT erfolgreich!" + "Fehler bei " + "\r\n\r\n" + meldlisteretour.Last().Meldung_Text + "\r\n\r\n" + "Programm wird beendet."));
                        }
                        else
                        {
                            // Only a successful script run sets the result to true.
                            res = true;
                            // This message is built with the two-argument constructor and "Ü2" as
                            // its first argument, unlike the other messages of this method.
                            meldlisteretour.Add(new Ereignis("Ü2", "\r\nDatensatz erfolgreich bereinigt." +
                                "\r\n\r\nBitte drücken Sie F5 zur Aktualisierung der Ansicht."));
                        }

                        // Returns true only if the deletion scripts ran; failed file deletions do
                        // not change this.
                        return res;
                    }

                }

        }
        #endregion
        #region Vektor-Importdateien

        /// <summary>
        /// Imports a vector file. Only shapefiles are processed. The work is delegated to a
        /// temporary Shape_Vektor_Importdatei that shares this object's MDB, Dbpg and logs.
        /// </summary>
        public class Vektor_Importdatei : VV.Importdatei
        {

            /// <summary>
            /// Holds the import package read for this file; it is set and read only through the
            /// ImportPaket property.
            /// </summary>
            private Importpaket_Vektor _importpaket;
            /// <summary>
            /// Holds the parameters of a vector import package. They are read from the first row of
            /// the "Importpaketdetails" query result, which the Lesen method maps onto the
            /// properties.
            /// </summary>
            public class Importpaket_Vektor : Importdatei.Importpaket
            {
                public string layername { get; set; }

                /// <summary>
                /// The base constructor also receives dbpg and mdbe. The assignments below set Dbpg
                /// and MDB again and keep the shapefile for this package.
                /// </summary>
                public Importpaket_Vektor(postgres dbpg, mdb mdbe, Shape_Vektor_Importdatei shapedat) : base(dbpg, mdbe)
                {
                    Dbpg = dbpg;
                    MDB = mdbe;
                    Shapeimpdatei = shapedat;
                }

                /// <summary>
                /// These four values are set only in Lesen, converted from von_hoch, bis_hoch,
                /// von_rechts and bis_rechts of the package row.
                /// </summary>
                public double _von_hoch { get; private set; }
                public double _bis_hoch { get; private set; }
                public double _von_rechts { get; private set; }
                public double _bis_rechts { get; private set; }

                public string feldbereich_id_guid { get; private set; }
                public string feldbereich_name { get; private set; }
                public string feldbereich_sql { get; private set; }
                public string id_guid_layer { get; internal set; }
                public string feldname_feature_bezeichner { get; private set; }
                public string feldname_feature_id { get; private set; }
                public string feldname_feature_nummer { get; private set; }

                /// <summary>
                /// Returns false if the package parameters cannot be read, after copying the
                /// database messages into the shapefile's log. Otherwise it fills every property
                /// from the first row of "Importpaketdetails" in the shapefile's Dbpg and returns
                /// true.
                /// </summary>
                internal bool Lesen(Shape_Vektor_Importdatei shapedatei, string id_guid_exportpaket)
                {
                    // 18.03.2016 Ergaenzung feldbereich_sql, feldname_feature_bezeichner, feldname_feature_id
                    // Lesen des Importpakets.

                    // Als Erstes eine SQL-abfrage von t_export_general

                    if (_leseparas(id_guid_exportpaket, "Vektor") == false)
                    {
                        // wenn Lesen eines Parameters nicht funzt, dann Ende


                        shapedatei.Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                        return false;
                    }
                    else
                    {
                        // nachbearbeiteten Dictionary für die Zuordnung der OracleFeld-Parameter (die dem Konstruktur der Klasse OracleXYZ überegeben weden) anlegen

                        var neueabfragen = new Dictionary<string, OracleFeld>();

                        // Only the first row is used. A missing "Importpaketdetails" entry or an
                        // empty result throws an exception here, which this method does not catch.
                        foreach (var item in shapedatei.Dbpg.AbfragenDict["Importpaketdetails"].Values.First())
                        {

                            // Writes each column name and value of the package row to the console.
                            Console.WriteLine(item.Key + " > " + item.Value);
                            // Each column becomes an OracleFeld keyed by its column name, so the
                            // assignments below can look the values up by name. A duplicate key
                            // would throw in Add.
                            var feld = new OracleFeld(item.Key.ToString(), false);
                            feld.Wert_dereferenziert = item.Value;
                            neueabfragen.Add(item.Key.ToString(), feld);

                        }

                        // Zuweisung der Parameter
                        bezeichner = neueabfragen["bezeichner"].Wert_dereferenziert;
                        // Every lookup below needs that column to exist in the package row; a
                        // missing one throws KeyNotFoundException.
                        layername = neueabfragen["layername"].Wert_dereferenziert;
                        id_guid_layer = neueabfragen["id_guid_layer"].Wert_dereferenziert;
                        // Unlike the other values, the package id is read straight from the row's
                        // "id_guid" column and not through the OracleFeld map.
                        id_guid_importpaket = shapedatei.Dbpg.AbfragenDict["Importpaketdetails"].Values.First()["id_guid"].ToString();
                        geobereich_name = neueabfragen["geobereich_name"].Wert_dereferenziert;
                        geobereich_kurzname = neueabfragen["geobereich_kurzname"].Wert_dereferenziert;
                        raumbereich = neueabfragen["raumbereich"].Wert_dereferenziert;
                                 
                        // The value goes through NVL with the fallback "0" and is then converted
                        // to a 16-bit integer. A value such as "4326" becomes 4326, while anything
                        // above 32767 throws an OverflowException.
                        srid_quelle = Convert.ToInt16(SYVELIO.Allgemein.NVL(neueabfragen["srid_quelle"].Wert_dereferenziert, "0"));
                        srid_ziel = Convert.ToInt16(SYVELIO.Allgemein.NVL(neueabfragen["srid_ziel"].Wert_dereferenziert, "0"));
                        // The four range values are converted directly, with the current culture's
                        // number format and no fallback.
                        _von_hoch = Convert.ToDouble(neueabfragen["von_hoch"].Wert_dereferenziert);
                        _bis_hoch = Convert.ToDouble(neueabfragen["bis_hoch"].Wert_dereferenziert);
                        _von_rechts = Convert.ToDouble(neueabfragen["von_rechts"].Wert_dereferenziert);
                        _bis_rechts = Convert.ToDouble(neueabfragen["bis_rechts"].Wert_dereferenziert);

                        // The column names differ from the property names: id_guid_feldbereich
                        // fills feldbereich_id_guid, bereich_sql fills feldbereich_sql and fb_name
                        // fills feldbereich_name.
                        feldbereich_id_guid = neueabfragen["id_guid_feldbereich"].Wert_dereferenziert;
                        feldbereich_sql = neueabfragen["bereich_sql"].Wert_dereferenziert;

                        feldbereich_name = neueabfragen["fb_name"].Wert_dereferenziert;
                        feldname_feature_bezeichner = neueabfragen["feldname_feature_bezeichner"].Wert_dereferenziert;
                        feldname_feature_id = neueabfragen["feldname_feature_id"].Wert_dereferenziert;
                        feldname_feature_nummer = neueabfragen["feldname_feature_nummer"].Wert_dereferenziert;                                               

                        return true;
                    }

                }                
            }



            /// <summary>
            /// Importpaket von Vektorobjekt
            /// </summary>            

            public Importpaket_Vektor ImportPaket
            {
                // Returns the package stored in _importpaket; nothing in this class creates one.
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
            /// Vektordatensatz
            /// </summary>
            /// <param name="mdbe"></param>
            /// <param name="dbpg"></param>
            public Vektor_Importdatei(mdb mdbe, postgres dbpg) : base(mdbe, dbpg)
            {
                // MDB and Dbpg are assigned before the UDV_Unterstruktur is created, because the
                // substructure receives them together with Prot.
                HtmlProt = new HtmlProtokollierung();
                Dbpg = dbpg;
                MDB = mdbe;

                // Starts with an empty tag list; LesenMetadatenUndVariablen clears it again before
                // each shapefile import.
                Tagliste = new List<Allgemein.tag>();
                base.UDVUnterstruktur = new VV.Importdatei.UDV_Unterstruktur(MDB, Dbpg, Prot);
            }


            /// <summary>
            /// Inhalt importieren
            /// </summary>
            /// <param name="bezeichner"></param>
            /// <param name="importdatei"></param>
            internal Vektor_Importdatei(string bezeichner, FileInfo importdatei) : base(bezeichner, importdatei)
            {
                // This constructor sets only the name and the file. It creates no HTML log, tag
                // list or substructure object.
                Bezeichner = bezeichner;
                Datei = importdatei;
            }

            /// <summary>
            ///  LesenMetadatenUndVariablen
            /// </summary>
            /// <param name="id_guid"></param>
            /// <returns></returns>
            public bool LesenMetadatenUndVariablen(string id_guid)
            {
                // Holds the import scripts returned by opening the shapefile; an empty list means
                // nothing can be imported.
                List<string> meldungen = new List<string>();
                // Resets the log status at the start of each run.
                Prot.Status = true;


                // Aktualisieren Parameter für den shape-Import der Datei

                if (Datei.Extension == ".shp")
                {
                    // The temporary shapefile object shares this file's id, path, name and both
                    // logs, so its messages go straight into this file's protocol.
                    var shapedatei = new Shape_Vektor_Importdatei(MDB, Dbpg);
                    ID_Guid = id_guid;
                    shapedatei.ID_Guid = ID_Guid;
                    shapedatei.Datei = this.Datei;
                    shapedatei.Bezeichner = this.Bezeichner;
                    shapedatei.Prot = Prot;
                    shapedatei.HtmlProt = HtmlProt;
                                               
                    // Geometries are written into the table tt_vektor_geom.
                    shapedatei.PGGeometrietabelle = new Pggeomtabelle("tt_vektor_geom");


                    // The tag list is cleared before the shapefile is opened, so tags from an
                    // earlier run are gone.
                    Tagliste.Clear();
                    meldungen = shapedatei.Öffnen();

                    // An empty script list ends the import with false before anything runs against
                    // the database.
                    if (meldungen.Count() == 0)
                        return false;

                    // The statements that delete the old substructure and old tt_vektor_geom rows
                    // go first in Scripte, ahead of the import statements. The shapefile's own
                    // list is then cleared.
                    shapedatei.Get_Scripte_Löschung_Unterstruktur_Ebenen_2_3_4_und_tt_vektor_geom();
                    Scripte.AddRange(shapedatei.Scripte);
                    shapedatei.Scripte.Clear();

                    // The import statements follow the deletions, so old data is removed before
                    // the new data is loaded.
                    Scripte.AddRange(meldungen);

                   
                    // Ab hier Scripte an Datenbank mit shape-Treiber gesendet.
                    //------------------------------------

                    Dbpg.ScripteAusführen(Scripte);
                    // Copies the messages of the first batch into the protocol.
                    Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);


                    // Migriert die Geometrien tatsächlich in die Datenbank
                    Scripte.Clear();
                    // Writes only the first layer's feature geometries. Both the feature id field
                    // and the feature name field are mapped to the "Feature ID" column, and an
                    // empty tag map is passed.
                    Scripte.AddRange(shapedatei.Layer.First().Get_Scripte_WriteFeatureGeometries2PostGIS(shapedatei.Dbpg, shapedatei.PGGeometrietabelle, ID_Guid, new Dictionary<string, string> { { "feldname_feature_id", "Feature ID" }, { "feldname_feature_bezeichner", "Feature ID" } }, new Dictionary<string, Allgemein.tag>()));
                    // The geometries must be in the database before their validity can be checked
                    // in the next batch.
                    Dbpg.ScripteAusführen(Scripte);
                    // Scripte is cleared so the validity batch contains only the checks.
                    Scripte.Clear();

                    // Geometrieprüfergebnis feststellen und in tt_vektor_geom migrieren

                    foreach (LayerInclKooSys item in shapedatei.Layer)
                    {
                        // One validity check script per layer, covering all layers and not only
                        // the first one.
                        Scripte.Add(item.Get_Script_GetAndWriteFeatureGeometriesValidity(shapedatei.MDB, shapedatei.Dbpg, this));
                    }

                    // Only the messages of the last batch are copied here. The second batch's
                    // messages stay in Dbpg.Meldungsliste and are picked up with this copy.
                    Dbpg.ScripteAusführen(Scripte);


                    // statistik
                    Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);

                    // Eliminieren der OGR-Objekte  
                    shapedatei.Schliessen();

                    // The result is the database status after the last batch. An extension other
                    // than ".shp", which is compared case-sensitively, returns true without
                    // importing anything.
                    return Dbpg.Status;
                }
                else
                return (true);

            }

            /// <summary>
            /// Eigentliche Migration
            /// </summary>
            /// <param name="SubSetBezeichner"></param>
            /// <param name="format"></param>
            /// <param name="id_guid_exportpaket"></param>
            /// <param name="layername"></param>
            /// <param name="id_guid_datei"></param>
            /// <returns></returns>
            public bool ErzeugeSubsets(string SubSetBezeichner, string format, string id_guid_exportpaket, string layername, string id_guid_datei)
            {
                // Only the format "shape" is supported; any other value returns false without
                // touching the database.
                if (format == "shape")
                {
                    // The temporary shapefile object gets its own HTML log, which is merged into
                    // this file's log only on success.
                    var shapedatei = new Shape_Vektor_Importdatei(MDB, Dbpg);
                    shapedatei.Datei =Datei;
                    shapedatei.ID_Guid = id_guid_datei;
                    shapedatei.HtmlProt = new HtmlProtokollierung();

                    // Copies the messages the new object already has before the subsets are
                    // created.
                    Prot.Meldungsliste.AddRange(shapedatei.Prot.Meldungsliste);
                    // Both branches copy the messages, write the text and HTML protocols and close
                    // the shapefile's database connection. Only the return value and the HTML
                    // merge differ.
                    if(!shapedatei.SubsetsErzeugen(SubSetBezeichner, id_guid_exportpaket))
                    {
                        Prot.Meldungsliste.AddRange(shapedatei.Prot.Meldungsliste);
                        Prot.Schreibe();
                        // The HTML protocol goes next to the text protocol file and is named after
                        // Bezeichner without spaces, e.g. "Lauf 1" gives "Lauf1.html".
                        HtmlProt.SchreibeInDatei(Prot.Protokolldatei.DirectoryName + @"\"+ Bezeichner.Replace(" ","") +".html");
                        shapedatei.Dbpg.VerbSchliessen();
                        return false;

                    }
                    else
                    {                        
                        Prot.Meldungsliste.AddRange(shapedatei.Prot.Meldungsliste);

                        // Passes the shape file's collected HTML body elements as the replacement
                        // for the placeholder in this file's HTML body, before the file is
                        // written.
                        HtmlProt.Body.Replace(HtmlProtokollierung.Platzhalter, shapedatei.HtmlProt.BodyElemente.ToString());
                        Prot.Schreibe();
                        HtmlProt.SchreibeInDatei(Prot.Protokolldatei.DirectoryName + @"\" + Bezeichner.Replace(" ", "") + ".html");
                        shapedatei.Dbpg.VerbSchliessen();
                        return true;
                    }

                }
                else
                    return false;

            }
                             
        }
        #endregion
        #region Rasterdateien _________________________________________________________________________________________
        public partial class Raster_Importdatei : VV.Importdatei
        {

            private GeogrBereich _geobereich = new GeogrBereich(); // Hoch und Rechtswert dieser Datei?
            /// <summary>
            /// Maps each dimension name to its Dimension object. It is filled by
            /// UDV_LeseDimensionen and cleared at the start of each call.
            /// </summary>
            private Dictionary<string, Dimension> _dimensionen = new Dictionary<string, Dimension>();

            private Dictionary<SubsetDef, List<Raster_Datenpaket.Triple>> _koowert_tripleliste = new Dictionary<SubsetDef, List<Raster_Datenpaket.Triple>>();
            private Raster_Importdatei.Importpaket_Raster _importpaket;
                        
            /// <summary>
            /// Instanz eines Rasterimports
            /// </summary>
            /// <param name="mdbe"></param>
            /// <param name="dbpg"></param>
            public Raster_Importdatei(mdb mdbe, postgres dbpg) : base(mdbe, dbpg)
            {
                // Same setup as the vector class: MDB and Dbpg are set before the substructure
                // object that receives them is created.
                HtmlProt = new HtmlProtokollierung();
                Dbpg = dbpg;
                MDB = mdbe;
                Tagliste = new List<Allgemein.tag>();
                base.UDVUnterstruktur = new VV.Importdatei.UDV_Unterstruktur(MDB, Dbpg, Prot);
            }

            /// <summary>
            /// Rasterdatei
            /// </summary>
            /// <param name="bezeichner"></param>
            /// <param name="importdatei"></param>
            internal Raster_Importdatei(string bezeichner, FileInfo importdatei) : base(bezeichner, importdatei)
            {

                // This constructor sets only the name and the file, like its vector counterpart.
                Bezeichner = bezeichner;
                Datei = importdatei;
            }

            
            /// <summary>
            /// Daten klassifizieren, anhand der Dimensionsvorgaben
            /// </summary>
            /// <returns></returns>
            public bool LesenMetadatenUndVariablen()
            {

                // Holds the import statements returned by opening the file.
                List<string> meldungen = new List<string>();
                // Declared outside the branch so it stays usable after the try block that creates
                // it.
                Ncdf_Raster_Importdatei ncdfdatei = null;
                
                // VARIABLEN im importpaket

                if(Datei.Extension==".nc")
                {
                    try
                    {                        
                        // A failed construction is shown in a message window and ends the import
                        // with false.
                        ncdfdatei = new Ncdf_Raster_Importdatei(Bezeichner, Datei);
                    }
                    catch (Exception e)
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Ncdf_Raster_Importdatei konnte nicht instanziiert werden\r\n"+e);
                        return false;
                    }
                    // The reader must carry this file's id before opening, so the statements it
                    // returns refer to the right record.
                    ncdfdatei.ID_Guid = this.ID_Guid;
                    // bis auf weiteres zu nutzen
                    Scripte.Clear();
                    // Scripte is cleared just before this, so the batch built below contains only
                    // this run's statements.
                    meldungen = ncdfdatei.Öffnen();

                    // Calling Count on a null list throws, so this try block turns a failed open
                    // into a message window and a false result. An empty list passes and
                    // continues.
                    try
                    {
                        meldungen.Count();
                    }
                    catch (Exception e)
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Netcdf-Datei " + Datei.FullName + "\r\nkonnte nicht geöffnet werden\r\n" + e);
                        return false;
                    }



                    // Sichert die manuellen Einträge vor dem Import
                    Scripte_Sicherung_manuelleEinträge();
                    // Scripte zum Löschen der Unterstruktur_Ebene_2 und Unterstruktur_Ebene_3 hinzufügen
                    Scripte_Löschung_Unterstruktur_Ebenen_2_3();

                    // Scripte zum Import der Datei hinzufügen
                    Scripte.AddRange(meldungen);
                    // Die letzten Scripte werden für die Neuverbindung von datenbeschr und Datei benötigt.
                    Scripte_Neuverknüpfung_manuelleEinträge();
                    Dbpg.ScripteAusführen(Scripte);
                    Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                    // Returns the database status after the batch, read through the
                    // Protokollierung type.
                    return ((Protokollierung)Dbpg).Status;
                }
                else if (Datei.Extension.ToUpper()==".TIF")
                {
                    // Matches ".tif" in any letter case; other extensions, such as ".tiff", fall
                    // through to the last branch.
                    GeoTiff_Raster_Importdatei Tiffdatei = new GeoTiff_Raster_Importdatei(Bezeichner, Datei, Dbpg, base.MDB);
                    Tiffdatei.ID_Guid = this.ID_Guid;
                    // bis auf weiteres zu nutzen
                    Scripte.Clear();
                    meldungen = Tiffdatei.Öffnen();
                    // Unlike the NetCDF branch, a null result is tested directly. An empty list
                    // continues to the batch.
                    if (meldungen == null)
                        return false;
                                        

                    // Same order as for NetCDF: save the manual entries, delete the substructure,
                    // import, then relink.
                    Scripte_Sicherung_manuelleEinträge();
                    Scripte_Löschung_Unterstruktur_Ebenen_2_3();

                    Scripte.AddRange(meldungen);
                    Scripte_Neuverknüpfung_manuelleEinträge();
                    Dbpg.ScripteAusführen(Scripte);
                    Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                    return ((Protokollierung)Dbpg).Status;

                }
                else
                return (true);                           
            }

            /// <summary>
            /// Adds the "updatescriptmanuelle" statement of each row saved by
            /// Scripte_Sicherung_manuelleEinträge. It must run after that method.
            /// </summary>
            private void Scripte_Neuverknüpfung_manuelleEinträge()
            {
                // If no "SpeichereManuelle" result exists, or a row lacks the column, the
                // exception is caught. The database messages are then cleared and the status reset
                // to true, so the import goes on without relinking.
                try
                {
                    foreach (var item in Dbpg.AbfragenDict["SpeichereManuelle"].Values)
                    {
                        Scripte.Add(item["updatescriptmanuelle"]);
                    }
                }
                catch
                {
                    Dbpg.Meldungsliste.Clear();
                    Dbpg.Status = true;
                }
            }

            private void Scripte_Sicherung_manuelleEinträge()
            {
                // Fills PH01 in the stored template with ID_Guid, with quotes doubled, e.g. a'b
                // becomes a''b.
                string sqlscript = MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdateien > aktualisiere manuelle Einträge"]["Wert"].Replace("PH01", ID_Guid.ToString().Replace("'", "''"));

                // The query result is ignored here; on failure, the later relink step finds no
                // usable result and resets the status itself.
                if (!Dbpg.Abfrage("SpeichereManuelle", sqlscript, "id_guid"))  {}
            }

            private void Scripte_Löschung_Unterstruktur_Ebenen_2_3()
            {
                // Uses the same placeholder filling as the backup query, with the template for
                // deleting the substructure.
                string sqlscript = MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdateien > lösche Unterstruktur"]["Wert"].Replace("PH01", ID_Guid.ToString().Replace("'", "''"));

                // A failed query clears its messages and resets the status, so the import
                // continues without deletion statements and is not marked as failed.
                if (!Dbpg.Abfrage("UnterstrukturLöschen", sqlscript, "id"))
                {
                        Dbpg.Meldungsliste.Clear();
                        Dbpg.Status = true;

                }
                else
                {
                    // Each result row supplies one deletion statement in its "loeschen" column.
                    // They are appended to Scripte before the import statements are added.
                    foreach (var item in Dbpg.AbfragenDict["UnterstrukturLöschen"].Values)
                    {
                        Scripte.Add(item["loeschen"]);
                    }

                }
            }

            /// <summary>
            /// Klassifiziert die Messgrössen in den Datenobjekten anhand des Satzes in der Datenbank access-imporattribute und den Datenbankmigrationseinstellungen
            /// </summary>
            /// <param name="id_guid"></param>
            /// <returns></returns>
            public bool LesenUndZuweisenMessgroessen(string id_guid)
            {
                // The status and ID_Guid are set first, so UDV_LeseDimensionen can later build its
                // query with this id.
                Prot.Status = true;
                ID_Guid = id_guid;


                // Regex.Replace with the literal pattern PH01 inserts the id with quotes doubled
                // into the classification query.
                string selektionsscript = MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdatenpaket_v_Klassifizierung"]["Wert"];
                selektionsscript = Regex.Replace(selektionsscript, "PH01", id_guid.ToString().Replace("'", "''"));

                // A failed query sets Prot.Status to false, copies the messages and returns false
                // without building any updates.
                if (Dbpg.Abfrage("KlassifizierungImportdatenpaket", selektionsscript, "id_guid") == false)
                {
                    Prot.Status = false;
                    Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                    return Prot.Status;
                }
                else
                {

                    // Scripte is cleared, so the batch holds only the classification updates.
                    Scripte.Clear();

                    foreach (var item in Dbpg.AbfragenDict["KlassifizierungImportdatenpaket"].Values)
                    {
                        // Builds one UPDATE per result row. Quotes are doubled and null becomes an
                        // empty string, so a messgroesse of "O'Neil" is written as 'O''Neil'.
                        Scripte.Add("UPDATE vv_daten.t_datenpakete_tags set messgroesse = '" + (item["messgroesse"] ?? "").Replace("'", "''") + "'  WHERE id_guid = '" + (item["id_guid"] ?? "").Replace("'", "''") + "'");
                    }

                    // Scripte Abarbeiten
                    Dbpg.ScripteAusführen(Scripte);
                    // Copies the messages of the batch; the return value is the database status
                    // after it.
                    Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);

                    // Rueckmeldung
                    return Dbpg.Status;
                }



            }

            /// <summary>
            /// Attribute (aber nicht kanaele!) Migrierter Daten an ein Objekt haengen (Migrationsdaten)
            /// </summary>
            /// <param name="migrierteAttributemüssenvorhandensein"></param>
            /// <param name="mitKanälen"></param>
            /// <returns></returns>
            public bool UDV_LeseDimensionen(bool migrierteAttributemüssenvorhandensein, bool mitKanälen)
            {


                // Anlegen einer datenobjektbezogenen Collection der Dimensionen

                string selektionsscript = MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdatenpaket > Dimensionskanäle"]["Wert"];
                // nachbearbeiten, um id_guid des importobjektes reinzudruecken
                selektionsscript = Regex.Replace(selektionsscript, "PH01", ID_Guid.Replace("'", "''"));

                // A failed dimension query sets Prot.Status to false and returns false, leaving
                // _dimensionen as it was.
                if (!Dbpg.Abfrage("Dimensionen", selektionsscript, "id_guid"))
                {
                    Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                    Prot.Status = false;
                    return Prot.Status;
                }
                else
                {
                    // One variable is reused for each dimension in the loop.
                    Dimension Dimension = null;

                    // Dimensionsnamen aus importpaket lesen, jeden Namen nur einmal

                    var dimensionsliste = Dbpg.Abfragen["Dimensionen"].Rows.Cast<DataRow>().Select(dRow => dRow["dimension"]).Distinct().ToList();

                    // Cleared only after the query succeeds. Distinct ensures each name occurs
                    // once, so the Add below cannot hit a duplicate key. The foreach casts each
                    // value to string, so every value must be a string.
                    _dimensionen.Clear();

                    // für jeden Dimensionsnamen ein Dimensions-Objekt samt Kanälen anlegen

                    foreach (string item in dimensionsliste)
                    {

                        // eine Dimension anlegen
                        Dimension = new Dimension(item.ToString(), Dbpg);

                        // scheitert Attributbelegung, dann
                        if (Dimension.UDV_LeseAttribute(Dbpg, migrierteAttributemüssenvorhandensein) == false)
                        {
                            // Stops at the first dimension whose attributes cannot be read.
                            // Dimensions added before it stay in _dimensionen, and the method
                            // returns false.
                            Prot.Meldungsliste.Add(new Ereignis(true, "Die Angaben 'Startwert' und 'Auflösung' sind nicht für alle Dimensionen gesetzt.", true));
                            Prot.Status = false;
                            return Prot.Status;
                        }

                        // erfolg
                        _dimensionen.Add(item, Dimension);
                                           
                        // html-ausgabe
                        Dictionary<string, string> tabelle = new Dictionary<string, string>();
                        // Each dimension gets an HTML table with its name and, when migrated
                        // attributes are required, its attribute values.
                        tabelle.Add("Name", Dimension.Name);

                        // Einzelparameter

                        if (migrierteAttributemüssenvorhandensein == true)
                        {
                            // Attribute values are read only when migrated attributes are
                            // required.
                            tabelle.Add("Offset", Dimension.Attributes.Offset.ToString());
                            tabelle.Add("Offset_Datentyp", Dimension.Attributes.Offset_Datentyp.ToString());
                            tabelle.Add("Füllwert", Dimension.Attributes.Füllwert.ToString());
                            tabelle.Add("Auflösung", Dimension.Attributes.Auflösung.ToString());
                            tabelle.Add("Auflösung_Einheit", Dimension.Attributes.Auflösung_Einheit.Name);                            
                        }                        
                        // The table is appended to the HTML body elements under the dimension's
                        // name.
                        HtmlProt.BodyElemente.Append(HtmlProtokollierung.Erstelle_Tabelle("Dimension " + item + ": Attribute", tabelle));
                    }
                    // Channels are read only after every dimension's attributes were read.
                    if(mitKanälen==true)
                    {
                        foreach (var item in _dimensionen.Values)
                        {
                            // Reads the channels of this dimension; its query result is removed
                            // right after.
                            item.UDV_LeseKanäle();
                            // 07.11.2016 entfernen, um Abfrageverzeichnis nicht weiter anwachsen zu lassen, nachdem die Variablen dimension und fileinfo auf die Datei-Satzebene bzw geometriedaten gesetzt wurde
                            Dbpg.AbfragenDict.Remove("Kanäle_" + item.Name);
                            // Removed from both AbfragenDict and Abfragen, so the stored query
                            // results do not grow from run to run.
                            Dbpg.Abfragen.Remove("Kanäle_" + item.Name);
                        }
                    }
                    
                    // 07.11.2016 entfernen, um Abfrageverzeichnis nicht weiter anwachsen zu lassen, nachdem die Variablen dimension und fileinfo auf die Datei-Satzebene bzw geometriedaten gesetzt wurde
                    Dbpg.AbfragenDict.Remove("Dimensionen");
                    // The query result "Dimensionen" is removed the same way, after all dimensions
                    // have been processed.
                    Dbpg.Abfragen.Remove("Dimensionen");

                    // The return value is true here, whatever the database status is. The status
                    // itself is passed on through Prot.Status.
                    Prot.Status = Dbpg.Status;
                    return true;

                }
            }           

                
        }
        #endregion
    }
}
