/*
 * Reads the settings of a raster-type import package into fields and deletes the data packages
 * derived from it, working through a PostGIS connection (Dbpg) and an MS database connection
 * (MDB). SQL text comes from templates in MDB.AbfragenDict["AllgParameter"]. Their placeholders
 * are replaced with ids, and Dbpg runs the SQL and stores the result rows in Dbpg.AbfragenDict
 * under a chosen name. Lesen expects the base-class parameter lookup to have stored an
 * "Importpaketdetails" result, and copies its first row into the raster, time and repetition
 * fields behind the properties. A small Check class holds an id, a name and a fulfilment text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Concurrent;

using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using static SYVELIO.Protokollierung;
using static SYVELIO.Allgemein;
using static MoRE.Vorverarbeitung.Allgemein;
using Npgsql;


namespace MoRE.Vorverarbeitung
{
    public partial class VV
    {
        /// <summary>
        /// Diese Klasse ermöglicht die Verarbeitung von Importdateien vom Typ Raster.
        /// </summary>
        public partial class Raster_Importdatei : VV.Importdatei
        {
            #region Unterklasse Importpaket_Raster
            /// <summary>
            /// Importpaket vom Typ Raster
            /// </summary>
            public partial class Importpaket_Raster : Importdatei.Importpaket
            {
                /// <summary>
                /// Der Raster-Konstruktor benötigt eine PostGIS- und MS-Datenbankverbundinstanz.
                /// </summary>
                /// <param name="dbpg">PostGIS-Verbundinstanz</param>
                /// <param name="mdb">MS-Datenbank-Verbundinstanz</param>
                public Importpaket_Raster(postgres dbpg, mdb mdb)
                    : base(dbpg, mdb)
                {
                    // Both connections go to the base constructor and are also stored here. Lesen
                    // later overwrites Dbpg and MDB with its own arguments, so queries after a
                    // Lesen call use the instances passed to that call.
                    this.Dbpg = dbpg;
                    this.MDB = mdb;
                }


                /// <summary>
                /// Holt alle untergeordneten Datenpakete zum Importpaket und löscht sie über das Löschscript der Datenbank.
                /// </summary>
                public bool LöscheAbgeleiteteDatenpakete(out List<Ereignis> meldungsliste)
                {
                    // The message list is created anew on each call, so callers get only the
                    // events of this run. Its first entry is the "Ü1" heading that describes the
                    // deletion.
                    meldungsliste = new List<Ereignis>();
                    meldungsliste.Add(new Ereignis("Ü1", "Löschung der bisher angelegten Datensätze in PostGIS (tiff, raster) und Löschung der UDV-Unterstruktur zum Importpaket"));

                    // The lookup query is a template from the MS database parameters. Every match
                    // of PHIdGuid is replaced with this package's id_guid. Dbpg stores the rows
                    // under "HoleuntergeordneteDatenpaketezumImportpaket", with "id_guid" passed
                    // as the third argument.
                    string abfrage = MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdatenpaket > Hole untergeordnete Datenpakete"]["Wert"];
                    abfrage = Regex.Replace(abfrage, "PHIdGuid", this.id_guid_importpaket);
                    Dbpg.Abfrage("HoleuntergeordneteDatenpaketezumImportpaket", abfrage, "id_guid");

                    StringBuilder imppGuid = new StringBuilder("");
                    // Whether child packages exist depends only on whether a result is stored
                    // under that name. Without one, the method logs that nothing can be deleted
                    // and returns true.
                    if (Dbpg.AbfragenDict.ContainsKey("HoleuntergeordneteDatenpaketezumImportpaket"))
                    {
                        foreach (Dictionary<string, string> drow in Dbpg.AbfragenDict["HoleuntergeordneteDatenpaketezumImportpaket"].Values)
                        {
                            // Each id is quoted and followed by a comma. For ids a and b the
                            // builder reads 'a','b', and the next step strips the final comma,
                            // leaving 'a','b'.
                            imppGuid.Append("'" + drow["id_guid"] + "',");
                        }
                        imppGuid = imppGuid.Remove(imppGuid.Length - 1, 1);

                        // Drops the entry that Last() yields from Dbpg.AbfragenDict. This clears
                        // the lookup result once its ids are copied into imppGuid, so it does not
                        // linger for later queries.
                        Dbpg.AbfragenDict.Remove(Dbpg.AbfragenDict.Last().Key);

                        // A second template receives the whole quoted list in place of PHIdGuids,
                        // and the finished SQL is logged before it runs.
                        abfrage = MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Datenpakete > löschen"]["Wert"];
                        abfrage = Regex.Replace(abfrage, "PHIdGuids", imppGuid.ToString());
                        meldungsliste.Add(new Ereignis(false, abfrage));
                        // This query does not delete anything by itself. Each returned row carries
                        // a command in its "loeschen" column, and the loop below logs and executes
                        // those commands one after another.
                        Dbpg.Abfrage("LöscheImportpaketUnterstrukturSQL", abfrage, "id");
                        Dictionary<string, Dictionary<string, string>> drows;
                        // If the delete query stored no result, the method returns true without
                        // running any command.
                        if (Dbpg.AbfragenDict.TryGetValue("LöscheImportpaketUnterstrukturSQL", out drows))
                        {
                            foreach (Dictionary<string, string> drow in drows.Values)
                            {
                                meldungsliste.Add(new Ereignis(false, drow["loeschen"]));
                                // A failed command adds an error event but does not stop the loop,
                                // so the remaining commands still run.
                                if (!Dbpg.ScriptAusführen(drow["loeschen"])) meldungsliste.Add(new Ereignis(true, "Kommando konnte nicht ausgeführt werden!"));
                            }
                            // Clears the stored command rows the same way the lookup result was
                            // cleared above.
                            Dbpg.AbfragenDict.Remove(Dbpg.AbfragenDict.Last().Key);
                            // The result is Dbpg.Status, not a summary of the individual
                            // ScriptAusführen outcomes.
                            return Dbpg.Status;
                        }
                        else return true;
                    }
                    else
                    {
                        meldungsliste.Add(new Ereignis(false, "Es existieren keine untergeordneten Datenpakete, die gelöscht werden können"));
                        return true;
                    }
                }

                /// <summary>
                /// Liest die Parameter eines Importpakets vom Typ "Raster".
                /// </summary>
                /// <param name="id_guid_imppaket">Schlüssel des Importpakets.</param>
                /// <param name="dbpg">PostGIS-Verbundinstanz</param>
                /// <param name="mDB">MS-Datenbank-Verbundinstanz</param>
                internal bool Lesen(string id_guid_imppaket, postgres dbpg, mdb mDB)
                {
                    // The connections are replaced with this call's arguments first, because the
                    // messages and query results read below come from these instances.
                    this.MDB = mDB;
                    this.Dbpg = dbpg;
                    Dbpg.Meldungsliste.Add(new Ereignis("Ü2", "Importdatenpaket: Rastereigenschaften werden gelesen..."));
                    // _leseparas fetches the package parameters for type "Raster". The MS database
                    // messages are copied into Dbpg.Meldungsliste on both failure and success, so
                    // that list carries the whole log.
                    if (!_leseparas(id_guid_imppaket, "Raster"))
                    {
                        Dbpg.Meldungsliste.AddRange(MDB.Meldungsliste);
                        return false;
                    }
                    Dbpg.Meldungsliste.AddRange(MDB.Meldungsliste);
                    // score maps each column name of the first "Importpaketdetails" row to an
                    // OracleFeld holding its value. Every later read goes through this map, so any
                    // column read with score[...] outside a try block must be present, or the
                    // indexer throws.
                    Dictionary<string, OracleFeld> score = new Dictionary<string, OracleFeld>();
                    Dbpg.Meldungsliste.Add(new Ereignis("Ü2", "Ergebnis der Abfrage der Importpaketdetails"));
                    // Only the first row is used. Each column is logged as "name > value" and also
                    // written to the console.
                    foreach (KeyValuePair<string, string> kvp in Dbpg.AbfragenDict["Importpaketdetails"].Values.First())
                    {
                        Dbpg.Meldungsliste.Add(new Ereignis(kvp.Key + " > " + kvp.Value));
                        Console.WriteLine(kvp.Key + ":\t" + kvp.Value);
                        OracleFeld feld = new OracleFeld(kvp.Key, false);
                        feld.Wert_dereferenziert = kvp.Value;
                        score.Add(kvp.Key, feld);
                    }

                    // id_guid_importpaket is taken straight from the stored row rather than from
                    // score, although both hold the same text.
                    bezeichner = score["bezeichner"].Wert_dereferenziert;
                    id_guid_importpaket = Dbpg.AbfragenDict["Importpaketdetails"].Values.First()["id_guid"].ToString();
                    geobereich_name = score["geobereich_name"].Wert_dereferenziert; // Bezeichnung aus der Datenbank   
                    geobereich_kurzname = score["geobereich_kurzname"].Wert_dereferenziert;
                    raumbereich = score["raumbereich"].Wert_dereferenziert;
                    hochachsename = score["hochachsename"].Wert_dereferenziert;
                    rechtsachsename = score["rechtsachsename"].Wert_dereferenziert;
                    // NVL is given "0" as the fallback text for the source SRID before the Int16
                    // conversion. The target SRID follows the same pattern.
                    srid_quelle = Convert.ToInt16(Convert.ToInt16(NVL(score["srid_quelle"].Wert_dereferenziert, "0")));
                    srid_ziel = Convert.ToInt16(Convert.ToInt16(NVL(score["srid_ziel"].Wert_dereferenziert, "0")));
                    try
                    {
                        _aufloesung_hoch = Convert.ToDouble(Regex.Replace(score["hoch_aufloesung"].Wert_dereferenziert, @"\.", ","));
                        _aufloesung_rechts = Convert.ToDouble(Regex.Replace(score["rechts_aufloesung"].Wert_dereferenziert, @"\.", ",")); // Double Rastersize rechts
                    }
                    catch (Exception ex)
                    {
                        Dbpg.Meldungsliste.Add(new Ereignis(true, "Auflösung Rechts- und/oder Hochachse konnte nicht gelesen werden.\r\nSind die Dimensionsattribute korrekt definiert?\r\nBitte ggf. Angaben in \r\n   Datensatz > Dimensionen > Attribute\r\nergänzen.\r\nSiehe auch Infobutton zur Tabelle.\r\n\r\n" + ex));
                        return false;
                    }

                    // The rescale values are kept as strings with a dot as decimal separator. If
                    // the column is missing or its value is null, the catch uses the source
                    // resolution of that axis instead.
                    try
                    {
                        raum_rescale_x = score["rescale_x"].Wert_dereferenziert.Replace(",", ".");
                    }
                    catch
                    {
                        raum_rescale_x = _aufloesung_rechts.ToString(); // Parameter Rastersize Rechts Quelle, falls keine Skalierung erfolgen soll.
                    }

                    try
                    {
                        raum_rescale_y = score["rescale_y"].Wert_dereferenziert.Replace(",", ".");
                    }
                    catch
                    {
                        raum_rescale_y = _aufloesung_hoch.ToString(); // Parameter Rastersize Hoch Quelle, falls keine Skalierung erfolgen soll.
                    }

                    raum_resampling_methode = score["raum_resampling_methode"].Wert_dereferenziert;


                    _raum_regel_ungueltige_werte = score["raum_regel_ungueltige_werte"].Wert_dereferenziert;
                    // The four raster index bounds are converted directly with Convert.ToInt32,
                    // without the helper used for the time fields below, so each needs a
                    // whole-number text.
                    _von_hoch_index = Convert.ToInt32(score["von_hoch_index"].Wert_dereferenziert);
                    _bis_hoch_index = Convert.ToInt32(score["bis_hoch_index"].Wert_dereferenziert);
                    _von_rechts_index = Convert.ToInt32(score["von_rechts_index"].Wert_dereferenziert);
                    _bis_rechts_index = Convert.ToInt32(score["bis_rechts_index"].Wert_dereferenziert);

                    // Achse und Zeitbereich
                    _zeitachsenname = score["zeitachsenname"].Wert_dereferenziert;
                    _zeitbereich_name = score["zeitbereich"].Wert_dereferenziert;
                    // The helper receives score and the column name rather than the value itself.
                    // Its int result is widened into the double field behind aufloesung_zeit.
                    _aufloesung_zeit = KonvertierungDatentypen.Int32VonEvtlLeeremFeldMitFalschemDezimaltrennzeichen(score, "aufloesung_zeit");
                    _aufloesung_zeit_einheit = NVL(score["aufloesung_zeit_einheit"].Wert_dereferenziert, "");

                    // The offset is fixed at 0 and added to both ends of the time index range, so
                    // a stored index_start of 3 yields _index_start 3. The offset is also reported
                    // as a detail event.
                    int index_offset_start = 0;
                    Dbpg.Meldungsliste.Add(new Ereignis("Ü2", "Importdatenpaket: Rastereigenschaften werden gelesen..."));

                    _index_start = index_offset_start + KonvertierungDatentypen.Int32VonEvtlLeeremFeldMitFalschemDezimaltrennzeichen(score, "index_start");
                    _index_end = index_offset_start + KonvertierungDatentypen.Int32VonEvtlLeeremFeldMitFalschemDezimaltrennzeichen(score, "index_end");

                    Dbpg.Meldungsliste.Add(new Ereignis(false, "Importdatenpaket: Zeitkanal: Index-Offset ist = " + index_offset_start + " gesetzt", false, true, 1));

                    // Hole Zeitaggregierung
                    _zeit_aggregierung_bezeichnungen = NVL(score["sampling_naming"].Wert_dereferenziert, "");
                    _zeit_aggregierung_einheit = NVL(score["sampling_unit"].Wert_dereferenziert, "");
                    // The repetition count and the template-chain interval go through the same
                    // helper as the time resolution. Their unit and naming pattern pass through
                    // NVL like the other text fields.
                    _wdh_anzahl = KonvertierungDatentypen.Int32VonEvtlLeeremFeldMitFalschemDezimaltrennzeichen(score, "wdh_anzahl");
                    _wdh_intervall_templatekette = KonvertierungDatentypen.Int32VonEvtlLeeremFeldMitFalschemDezimaltrennzeichen(score, "wdh_intervall_templatekette");
                    _wdh_intervall_templatekette_einheit = NVL(score["wdh_intervall_templatekette_einheit"].Wert_dereferenziert, "");
                    _wdh_intervall_benennungsmuster = NVL(score["wdh_intervall_benennungsmuster"].Wert_dereferenziert, "");
                    _zeit_aggregierung_methode = NVL(score["zeit_aggregierung_methode"].Wert_dereferenziert, "");

                    _zeit_regel_ungueltige_werte = NVL(score["zeit_regel_ungueltige_werte"].Wert_dereferenziert, "");
                    // Unlike the surrounding time fields, the variable range id is read without
                    // NVL.
                    _id_guid_variablenbereich = score["id_guid_variablenbereich"].Wert_dereferenziert;

                    // This is the only true exit, reached once every field above has been filled.
                    return true;
                }

                #region Properties
                /// <summary>
                /// Variablenbereich des Rasters
                /// </summary>
                public VariablenbereichRaster Variablenbereich_Raster
                {
                    // Lesen does not set this object; only id_guid_variablenbereich is filled from
                    // the database.
                    get { return _bereich_variablen_raster; }
                    set { _bereich_variablen_raster = value; }
                }

                /// <summary>
                /// Index des ersten Rasters auf der Y-Achse (Hochdimension)
                /// </summary>
                public int von_hoch_index
                {
                    get { return _von_hoch_index; }
                    set { _von_hoch_index = value; }
                }

                /// <summary>
                /// Index des ersten Rasters auf der X-Achse (Rechtsdimension)
                /// </summary>
                public int von_rechts_index
                {
                    get { return _von_rechts_index; }
                    set { _von_rechts_index = value; }
                }

                /// <summary>
                /// Differenz zwischen den Lagekoordinaten zweier Zellen in der Rechts-Dimension
                /// </summary>
                public double delta_rechts
                {
                    // Lesen assigns neither delta_rechts nor delta_hoch, so their values come only
                    // through the setters.
                    get { return _delta_rechts; }
                    set { _delta_rechts = value; }
                }

                /// <summary>
                /// Index des letzten Rasters auf der X-Achse (Rechtsdimension)
                /// </summary>
                public int bis_rechts_index
                {
                    get { return _bis_rechts_index; }
                    set { _bis_rechts_index = value; }
                }

                /// <summary>
                /// Differenz zwischen den Lagekoordinaten zweier Zellen in der Hoch-Dimension
                /// </summary>
                public double delta_hoch
                {
                    get { return _delta_hoch; }
                    set { _delta_hoch = value; }
                }

                /// <summary>
                /// Index des letzten Rasters auf der Y-Achse (Hochdimension)
                /// </summary>
                public int bis_hoch_index
                {
                    get { return _bis_hoch_index; }
                    set { _bis_hoch_index = value; }
                }
                /// <summary>
                /// Auflösung HochAchse zB double 6.2500000000000000 ,entsprechend der Einheit im Datensatz
                /// </summary>
                public double aufloesung_hoch
                {
                    // Lesen fills this from hoch_aufloesung after the dot-to-comma conversion. It
                    // is also the fallback text for raum_rescale_y.
                    get { return _aufloesung_hoch; }
                    set { _aufloesung_hoch = value; }
                }
                /// <summary>
                /// Auflösung RechtsAchse zB double 6.2500000000000000, entsprechend der Einheit im Datensatz
                /// </summary>
                public double aufloesung_rechts
                {
                    get { return _aufloesung_rechts; }
                    set { _aufloesung_rechts = value; }
                }

                /// <summary>
                /// Bezeichnung der Zeitachse
                /// in der nD-Datenstruktur
                /// </summary>
                public string zeitachsenname
                {
                    get { return _zeitachsenname; }
                    set { _zeitachsenname = value; }
                }

                /// <summary>
                /// Aufloesung der Zeitachse.
                /// </summary>
                public double aufloesung_zeit
                {
                    // Exposed as double, although Lesen stores the int returned by the conversion
                    // helper, so values from there are always whole numbers.
                    get { return _aufloesung_zeit; }
                    set { _aufloesung_zeit = value; }
                }

                /// <summary>
                /// Einheit der Zeitachse
                /// in der nD-Datenstruktur
                /// </summary>
                public string aufloesung_zeit_einheit
                {
                    get { return _aufloesung_zeit_einheit; }
                    set { _aufloesung_zeit_einheit = value; }
                }

                /// <summary>
                /// Letzter Index
                /// innerhalb des nD-Bereiches
                /// </summary>
                public int index_end
                {
                    // With the offset fixed at 0, index_start and index_end equal the stored
                    // column values.
                    get { return _index_end; }
                    set { _index_end = value; }
                }

                /// <summary>
                /// Erster Index
                /// innerhalb des nD-Bereiches
                /// </summary>
                public int index_start
                {
                    get { return _index_start; }
                    set { _index_start = value; }
                }

                /// <summary>
                /// Merkmale der temporalen Aggregierung
                /// Text, z.B. Jahressumme und Monatssumme
                /// </summary>
                public string zeit_aggregierung_bezeichnungen
                {
                    get { return _zeit_aggregierung_bezeichnungen; }
                    set { _zeit_aggregierung_bezeichnungen = value; }
                }

                /// <summary>
                /// Sinnvolle Einheit, z.B. mm/a und mm/d
                /// </summary>
                public string zeit_aggregierung_einheit
                {
                    get { return _zeit_aggregierung_einheit; }
                    set { _zeit_aggregierung_einheit = value; }
                }

                /// <summary>
                /// Anzahl der Wiederholungen dieses Zyklus
                /// </summary>
                public int wdh_anzahl
                {
                    get { return _wdh_anzahl; }
                    set { _wdh_anzahl = value; }
                }

                /// <summary>
                /// Benennungsmuster des Wiederholungsintervalls
                /// </summary>
                public string wdh_intervall_benennungsmuster
                {
                    get { return _wdh_intervall_benennungsmuster; }
                    set { _wdh_intervall_benennungsmuster = value; }
                }

                /// <summary>
                /// Länge der Templatekette des Wiederholungsintervalls
                /// </summary>
                public int wdh_intervall_templatekette
                {
                    get { return _wdh_intervall_templatekette; }
                    set { _wdh_intervall_templatekette = value; }
                }
                
                /// <summary>
                /// Einheit der Templatekette des Wiederholungsintervalls
                /// </summary>
                public string wdh_intervall_templatekette_einheit
                {
                    get { return _wdh_intervall_templatekette_einheit; }
                    set { _wdh_intervall_templatekette_einheit = value; }
                }

                /// <summary>
                /// Methode der temporalen Aggregierung
                /// z.B. Mittelung, Summierung
                /// </summary>
                public string zeit_aggregierung_methode
                {
                    get { return _zeit_aggregierung_methode; }
                    set { _zeit_aggregierung_methode = value; }
                }

                /// <summary>
                /// Regeln zum Laden der 
                /// ungültigen Orter im Raum
                /// </summary>
                public string raum_regel_ungueltige_werte
                {
                    get { return _raum_regel_ungueltige_werte; }
                    set { _raum_regel_ungueltige_werte = value; }
                }

                
                /// <summary>
                /// Regeln zum Laden der 
                /// ungültigen Werte in der Zeit
                /// </summary>
                public string zeit_regel_ungueltige_werte
                {
                    get { return _zeit_regel_ungueltige_werte; }
                    set { _zeit_regel_ungueltige_werte = value; }
                }
                

                /// <summary>
                /// Ungültigkeitswert
                /// in der Matrix
                /// </summary>
                public double ungueltiger_wert
                {
                    get { return _ungueltiger_wert; }
                    set { _ungueltiger_wert = value; }
                }

                /// <summary>
                /// Laufzeit
                /// </summary>
                public string zeitbereich
                {
                    // Lesen does not assign _zeitbereich; the "zeitbereich" column goes into
                    // zeitbereich_name instead.
                    get { return _zeitbereich; }
                    set { _zeitbereich = value; }
                }

                public string zeitbereich_name
                {
                    // The setter is internal, so code outside the assembly can only read the name,
                    // which Lesen fills.
                    get { return _zeitbereich_name; }
                    internal set { _zeitbereich_name = value; }
                }

                public string id_guid_variablenbereich
                {
                    // After Lesen, this holds the raw text of the id_guid_variablenbereich column.
                    get { return _id_guid_variablenbereich; }
                    set { _id_guid_variablenbereich = value; }
                }

                public string var_aggregierung_methode
                {
                    get { return _var_aggregierung_methode; }
                    // Lesen leaves this value untouched, so it is set only through this setter.
                    set { _var_aggregierung_methode = value; }
                }
                #endregion

            }
            #endregion
        }

        #region Check Klasse
        /// <summary>
        /// Eine einfache Klasse um Prüfungen der Eingabewerte aufzunehmen.
        /// </summary>
        internal class Check
        {
            /// <summary>
            /// Contructor
            /// </summary>
            /// <param name="Id">Bezeichner des Prüfobjekts</param>
            internal Check(string Id)
            {
                // This constructor sets only the id. Name and erfüllt stay null until they are
                // assigned through the properties.
                this.id = Id;
            }

            /// <summary>
            /// Contructor
            /// </summary>
            /// <param name="Id">Bezeichner des Prüfobjekts</param>
            /// <param name="Name">Bezeichner</param>
            /// <param name="Erfüllt">Wert</param>
            internal Check(string Id, String Name, String Erfüllt)
            {
                // All three values are stored as given, without any checks.
                this.id = Id;
                this.name = Name;
                this.erfüllt = Erfüllt;
            }

            /// <summary>
            /// Each property is internal and settable, so code in the assembly can change a check
            /// after construction.
            /// </summary>
            internal string id { get; set; }
            internal String name { get; set; }
            internal String erfüllt { get; set; }

        }
        #endregion
    }
}
