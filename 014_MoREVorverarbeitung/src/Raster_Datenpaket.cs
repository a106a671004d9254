/*
 * Holds a raster's point samples and moves them through PostGIS. The samples are inserted as
 * points into a geometry table, turned into a grid description, written to a raster table, and
 * exported to a TIFF table and a TIFF file. The file is first written at a server-side path and
 * then copied to a local directory. The same chain serves reprojection, rescaling and formula
 * calculation, each of which fills the geometry, raster and TIFF wrappers of a target package.
 * Each result is registered as a Tabelle_oder_Datei record, after which raster statistics and
 * metadata are refreshed and copied to the other outputs. The shared state is the Dbpg connection,
 * the Prot and Dbpg message lists (which most operations clear on entry), and SQL templates read
 * from MDB's "AllgParameter" query. Rasterimport2geom must fill the geometry table before
 * Geom2RasterNurBeiErstimport can build the raster from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

using SYVELIO;
using static SYVELIO.Datenbankfunktionen;

using NpgsqlTypes;
using PostgreSQLCopyHelper;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// Raster variant of Datenpaket. The constructor gives each of the four storage wrappers its
    /// own fresh GUID, and all four receive this package's Id_Guid as their parent id.
    /// Transformation and Rescale write into another instance's private wrappers, so the source and
    /// the target package both take part in one operation.
    /// </summary>
    public class Raster_Datenpaket : Datenpaket
    {
        /// <summary>
        /// Grid size in cells. Rechts holds the column count and Hoch the row count, both copied
        /// from the GeogrBereich passed to Raster_Gridanalyse.
        /// </summary>
        Tupel _widthheight;
        /// <summary>
        /// Georeferenced top-left corner. Raster_Gridanalyse sets it to the smallest x and the
        /// largest y among the triples.
        /// </summary>
        Tupel _upperleftxy;
        /// <summary>
        /// Cell size per axis. Rechts is positive and Hoch is negative, because rows count downward
        /// from the top edge.
        /// </summary>
        Tupel _scalexy;
        /// <summary>
        /// Rotation terms of the grid. Raster_Gridanalyse always sets both to 0.
        /// </summary>
        Tupel _scewtxy;
        /// <summary>
        /// Pixel size as supplied by the GeogrBereich. It is kept apart from _scalexy, which is
        /// derived from the spread of the data.
        /// </summary>
        Tupel _pixelwidth;
        Pgrastertabelle _pgrastertabelle;
        Pggeomtabelle _pggeometrietabelle;
        Pgtifftabelle _pgtifftabelle;
        /// <summary>
        /// Descriptor of the exported TIFF file. Rescale fills in its NameDatei once the local copy
        /// path is known.
        /// </summary>
        TiffDateiFormat _tiffdateiformat;
        /// <summary>
        /// Sample points with their values. Rasterimport2geom inserts them, and Raster_Gridanalyse
        /// derives extent and scale from them. With an empty list, the Min/Max calls in
        /// Raster_Gridanalyse throw an InvalidOperationException.
        /// </summary>
        List<Triple> _koowert_tripleliste = new List<Triple>();
        string _verschneidungstabname = "";
        /// <summary>
        /// Original unit and current unit of the values. Most Tabelle_oder_Datei records pass both
        /// of them along as their last two arguments.
        /// </summary>
        string _einheit_original = "";
        string _einheit = "";

        /// <summary>
        /// SRID is optional, and a missing one is stored as -1. With
        /// Leere_Datensätze_und_Tabellen_erstellen set, the PostGIS geometry table is created at
        /// once, and construction fails with an exception if that does not work.
        /// </summary>
        public Raster_Datenpaket(string bEzeichner, string id_guid, string id_guid_upper, SYVELIO.Datenbankfunktionen.postgres PostgresVerbindung, SYVELIO.Datenbankfunktionen.mdb Mdb, int? SRID, bool Leere_Datensätze_und_Tabellen_erstellen)
            : base(bEzeichner, PostgresVerbindung)
        {
            Bezeichner = bEzeichner;
            Dbpg = PostgresVerbindung;
            MDB = Mdb;

            // A null SRID becomes -1 and a given one is unwrapped. That value is later passed to
            // the table creation and to every ST_GeomFromText call.
            if (SRID == null) srid = -1;
            else srid = Convert.ToInt32(SRID);

            Id_Upper = id_guid_upper;
            // A caller-supplied id is kept unless NVL maps it to an empty string. Otherwise a new
            // GUID without hyphens is generated, giving 32 hex characters.
            if (SYVELIO.Allgemein.NVL(id_guid, "") != "") Id_Guid = id_guid;
            else Id_Guid = System.Guid.NewGuid().ToString().Replace("-", "");



            // Every wrapper gets a new GUID of its own as IdGuid, plus this package's Id_Guid.
            // Later records and SQL address each output by that IdGuid.
            _pggeometrietabelle = new Pggeomtabelle(System.Guid.NewGuid().ToString().Replace("-", ""), Id_Guid, Dbpg, "raster");
            Console.WriteLine("-----------> Rast_Datenpaket: " + bEzeichner + ": _pggeometrietabelle.IdGuid: " + _pggeometrietabelle.IdGuid);
            _pgrastertabelle = new Pgrastertabelle(System.Guid.NewGuid().ToString().Replace("-", ""), Id_Guid, Dbpg, bEzeichner, "nutzerraster");
 
            _pgtifftabelle = new Pgtifftabelle(System.Guid.NewGuid().ToString().Replace("-", ""), Id_Guid, Dbpg, "nutzerraster");

            _tiffdateiformat = new TiffDateiFormat(System.Guid.NewGuid().ToString().Replace("-", ""), Id_Guid, Dbpg, "nutzerraster");
            // The flag decides whether the database table is created during construction. When it
            // is false, only the in-memory wrappers exist.
            if (Leere_Datensätze_und_Tabellen_erstellen)
            {
                // The geometry table is created with the package's srid, so it must agree with the
                // srid used in Rasterimport2geom's inserts.
                if (!_pggeometrietabelle.ErstelleGeotabelleInPostGIS(srid))
                {
                    // The exception text takes the most recent message from Dbpg.Meldungsliste.
                    // Last() needs that list to hold at least one entry.
                    throw new Exception("5081 - Fehler! Geometrietabelle " + _pggeometrietabelle.IdGuid + " kann nicht erstellt werden!!\r\n" + Dbpg.Meldungsliste.Last().Meldung_Text);

                }

                // Sets the HTML protocol frame and marks the geometry type as POINT. POINT matches
                // the ST_GeomFromText('POINT(...)') rows that Rasterimport2geom inserts.
                HtmlProt.Body = HtmlProtokollierung.Rahmen(bEzeichner + " > Attribute");
                this.Geometrietyp = "POINT";
            }

            // The Tupel objects are created whatever the flag says, so Raster_Gridanalyse can
            // assign their properties without null checks.
            _widthheight = new Tupel();
            _upperleftxy = new Tupel();
            _scalexy = new Tupel();
            _scewtxy = new Tupel();
            _pixelwidth = new Tupel();
        }

        /// <summary>
        /// The wrapper setters let callers swap storage objects. The methods below read the backing
        /// fields directly, so any swap takes effect for later calls.
        /// </summary>
        public Pgrastertabelle PGRasterTabelle
        {
            get { return _pgrastertabelle; }
            set { _pgrastertabelle = value; }
        }
        public Pggeomtabelle PGGeometrieTabelle
        {
            get { return _pggeometrietabelle; }
            set { _pggeometrietabelle = value; }
        }
        public Pgtifftabelle PGTiffTabelle
        {
            get { return _pgtifftabelle; }
            set { _pgtifftabelle = value; }
        }
        public TiffDateiFormat TiffDatei
        {
            get { return _tiffdateiformat; }
            set { _tiffdateiformat = value; }
        }
        public string Einheit
        {
            get { return _einheit; }
            set { _einheit = value; }
        }
        public string Einheit_original
        {
            get { return _einheit_original; }
            set { _einheit_original = value; }
        }
        public List<Triple> Koowert_tripleliste
        {
            get { return _koowert_tripleliste; }
            set { _koowert_tripleliste = value; }
        }
        /// <summary>
        /// Returns the live Tupel instance rather than a copy. Changing Rechts or Hoch through it
        /// changes this package's grid state.
        /// </summary>
        public Tupel WidthHeight
        {
            get { return _widthheight; }
        }
        /// <summary>
        /// Top-left corner as set by Raster_Gridanalyse. Both values pass through Convert.ToSingle
        /// there.
        /// </summary>
        public Tupel UpperLeftXY
        {
            get { return _upperleftxy; }
        }
        /// <summary>
        /// Cell size from Raster_Gridanalyse. The Hoch value is negative for a north-up grid.
        /// </summary>
        public Tupel ScaleXY
        {
            get { return _scalexy; }
        }
        /// <summary>
        /// Both values are 0 after Raster_Gridanalyse.
        /// </summary>
        public Tupel ScewXY
        {
            get { return _scewtxy; }
        }
        public string Verschneidungstabname
        {
            get { return _verschneidungstabname; }
        }

        /// <summary>
        /// Writes every triple as one point row, then a spatial index, and runs all statements
        /// through a single ScripteAusführen call. Any database failure ends the process in
        /// Statusermittelnggfschliessen, so a return to the caller always yields true. The method
        /// then registers the geometry table under the key "geomTabelle".
        /// </summary>
        internal bool Rasterimport2geom(Int32 schritt, string id_upper)
        {
            this.Index = schritt;
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Ü1", "Rasterimport2geom()"));
            // Both message lists are emptied so that the status check and the protocol that follow
            // reflect this import only.
            Dbpg.Meldungsliste.Clear();
            Prot.Meldungsliste.Clear();
            string insertSql = "";
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("-------- ToDo:\r\nHier die Daten noch schneller wegschreiben mit BULK COPY (siehe \"copyHelper\")"));
            Console.WriteLine("-----------> Rasterimport2geom: importiere in geom-Spalte von _pggeometrietabelle.IdGuid: " + _pggeometrietabelle.NameKomplett + " / Name: " + _pggeometrietabelle.NameTabelle + "\r\n bzw Namekomplett = " + _pggeometrietabelle.NameKomplett);
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "foreach (var tri in _koowert_tripleliste) ... \r\n",false,true,1));
            List<string> __scriptliste = new List<string>();
            // Counts the statements built so far, so that only the first and the last INSERT are
            // logged.
            Int32 _ct = 0;
            foreach (Triple tri in _koowert_tripleliste)
            {
                // Numbers go through ToString and then Replace(',' to '.'), so SQL stays valid
                // under a culture that uses a decimal comma. For example, under such a culture
                // DWert 12.5 prints as "12,5" and is sent as 12.5, while Rechts 3500000.25 and
                // Hoch 5400000 give POINT(3500000.25 5400000). The srid is appended as the SRID
                // argument, and Id_Guid tags each row.
                insertSql = "INSERT INTO " + _pggeometrietabelle.NameKomplett +" (wert,geom,id_guid) VALUES(" + tri.DWert.ToString().Replace(",", ".") + ",ST_GeomFromText('POINT(" + tri.Rechts.ToString().Replace(",", ".") + " " + tri.Hoch.ToString().Replace(',', '.') + ")'," + srid.ToString() + "),'" + Id_Guid + "')"; ;
                // With one triple, _ct == 0 and Count - 1 == 0 are the same case, so the statement
                // is logged once. With n triples, statements 0 and n-1 are logged.
                if(_ct==0 || _ct == _koowert_tripleliste.Count - 1)
                {
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false,insertSql, false, true, 2));
                }
                _ct++;

                __scriptliste.Add(insertSql);

            }
            // The GiST index is the last entry in the list, so it is built after all points are in
            // place. Its name is NameTabelle followed by "_idx".
            __scriptliste.Add("CREATE INDEX " + _pggeometrietabelle.NameTabelle + "_idx ON " + _pggeometrietabelle.NameKomplett + " USING GIST(geom)");
            // The boolean result is not checked here. Success is judged by Dbpg.Status on the
            // following lines.
            Dbpg.ScripteAusführen(__scriptliste);
            __scriptliste.Clear();
            // The database status is copied into the protocol status before the exit check.
            Prot.Status = Dbpg.Status;
            // If Dbpg.Status is false, the connection is closed, the protocol is written, and the
            // process ends.
            Statusermittelnggfschliessen();

            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Rasterimport2geom() beendet", false, true, 2));
            // Registers the geometry table as a direct import. The record carries this package's
            // Index and both units.
            Datenformate.Add("geomTabelle", new Allgemein.Tabelle_oder_Datei("Direktimport", "Direktimport aus Datei", _pggeometrietabelle.IdGuid, Id_Guid, "pg_geomTabelle", "", _pggeometrietabelle.NameKomplett, Index, _einheit_original, _einheit));
            return true;

        }
        /// <summary>
        /// Derives a north-up georeference from the triples and the grid size in GeogrBereich.
        /// Scale per axis is the data span divided by the cell count minus one. For example, x
        /// values from 100 to 190 with nrechts 10 give (190 - 100) / 9 = 10. Likewise, y values
        /// from 500 to 590 with nhoch 10 give -(590 - 500) / 9 = -10.
        /// </summary>
        internal void Raster_Gridanalyse(GeogrBereich geob)
        {
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Ü1", "Raster_Gridanalyse()"));
            Dbpg.Meldungsliste.Clear();
            Prot.Meldungsliste.Clear();            
            // Column and row counts come from the GeogrBereich, not from the triples. A mismatch
            // with the data therefore changes the scale.
            _widthheight.Rechts = geob.nrechts;
            _widthheight.Hoch = geob.nhoch;
            _pixelwidth.Rechts = geob.r_pixelwidth;
            _pixelwidth.Hoch = geob.h_pixelheight;
            // The corner is rounded to float precision before it is stored in the double property.
            // For example, a y of 5400000.3 becomes 5400000.5, because float spacing is 0.5 at
            // that magnitude.
            _upperleftxy.Rechts = Convert.ToSingle(Koowert_tripleliste.Min(x => x.Rechts));
            _upperleftxy.Hoch = Convert.ToSingle(Koowert_tripleliste.Max(x => x.Hoch));
            // The divisor is the cell count minus one, computed in double. With a count of 1 it is
            // 0, so the scale becomes NaN or infinity instead of an exception. The Hoch scale is
            // negated so that y decreases with each row from the top-left corner.
            _scalexy.Rechts = ((Koowert_tripleliste.Max(x => x.Rechts)) - Koowert_tripleliste.Min(x => x.Rechts)) / (Convert.ToDouble(_widthheight.Rechts) - 1);
            //negativ!!             
            _scalexy.Hoch = -((Koowert_tripleliste.Max(x => x.Hoch)) - Koowert_tripleliste.Min(x => x.Hoch)) / (Convert.ToDouble(_widthheight.Hoch) - 1);
            // No rotation: both skew terms are 0.
            _scewtxy.Rechts = 0;
            _scewtxy.Hoch = 0;
            // Console diagnostics only. Each Min/Max here runs over the triple list again.
            Console.WriteLine("Koowert_tripleliste.Max(x => x.Rechts) " + Koowert_tripleliste.Max(x => x.Rechts).ToString());
            Console.WriteLine("Koowert_tripleliste.Min(x => x.Rechts) " + Koowert_tripleliste.Min(x => x.Rechts).ToString());
            Console.WriteLine("width " + _widthheight.Rechts.ToString());
            Console.WriteLine("Ausdehnung Rechts: " + _widthheight.Rechts.ToString());
            Console.WriteLine("Ausdehnung Hoch: " + _widthheight.Hoch.ToString());
            Console.WriteLine("Upperleft > Rechts: " + _upperleftxy.Rechts.ToString() + " Hoch: " + _upperleftxy.Hoch.ToString());
            Console.WriteLine(srid);
            Console.WriteLine("Scale > Rechts: " + _scalexy.Rechts.ToString() + " Hoch: " + _scalexy.Hoch.ToString());
            Console.WriteLine(Koowert_tripleliste.Min(x => x.DWert));
            Console.WriteLine(Koowert_tripleliste.Max(x => x.DWert));
            // Ends the process if Dbpg.Status is false. The status is not changed by this method
            // itself.
            Statusermittelnggfschliessen();

        }
        /// <summary>
        /// Records a closed-connection error and copies the database messages into Prot, but keeps
        /// the connection open and lets the caller go on. Raster_Werteanalyse uses it so that a
        /// failed statistics query does not stop the run.
        /// </summary>
        private void StatusermittelnNichtschliessen()
        {
            if (!Dbpg.Status)
            {
                Dbpg.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler > Verbindung wurde geschlossen",true,true,1));
                Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                                
            }
        }
        /// <summary>
        /// On a false Dbpg.Status, adds the error, closes the connection, copies the messages to
        /// Prot, and writes the protocol. It then ends the process through Environment.Exit(0), so
        /// a caller never sees a failure return from the methods that use it.
        /// </summary>
        private void Statusermittelnggfschliessen()
        {
            if (!Dbpg.Status)
            {
                Dbpg.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler > Verbindung wurde geschlossen",true,true,1));
                Dbpg.VerbSchliessen();
                Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                Prot.Schreibe();
                // Exit code 0 is used here as well.
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// First-import chain from the geometry table to the outputs. It runs grid analysis, writes
        /// geometry to the raster table, exports the raster to a TIFF table and a file at the
        /// server path, copies the file to the local path's directory, and registers each result.
        /// Suffix is appended to every Datenformate key. A failed write returns false, and nothing
        /// after it is registered.
        /// </summary>
        internal bool Geom2RasterNurBeiErstimport(GeogrBereich geobereich, string Suffix, FileInfo tiffpfad_ACHTUNG_NETZWERKDIENST_MUSS_SCHREIBRECHTE_HABEN, FileInfo tiffpfad_lokal)
        {
            Allgemein.ErfolgUndMeldungen _erfgmld = new Allgemein.ErfolgUndMeldungen();
            Dbpg.Meldungsliste.Clear();
            Prot.Meldungsliste.Clear();
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Ü1", "Geom2Raster() ohne srid"));
            // Fills width, height, corner and scale on this package before the raster write below,
            // which receives this package as its third argument.
            Raster_Gridanalyse(geobereich);
            // Adds a table of raster attributes to the HTML protocol under the raster table's full
            // name.
            HtmlProt.BodyElemente.Append(HtmlProtokollierung.Erstelle_Tabelle("Rasterattribute in '" + _pgrastertabelle.NameKomplett + "'", _pgrastertabelle.Info_Rasterattribute(),Datenverzeichnis));
            // The messages from the geometry-to-raster write are kept in the protocol whether it
            // succeeds or fails.
            _erfgmld = _pgrastertabelle.Schreibe_geom_nach_r(MDB, _pggeometrietabelle, this);
            Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false)
            {
                return false;
            }
            else
            {
                // Registers the raster table, using NummerImStapel as the position, with a key
                // made of "RasterTabelle" and Suffix.
                Datenformate.Add("RasterTabelle" + Suffix, new Allgemein.Tabelle_oder_Datei("Direktimport", "Datenübertragung aus pggeom-Tabelle", _pgrastertabelle.IdGuid, Id_Guid, "pg_Raster_Tabelle", "", _pgrastertabelle.NameKomplett, NummerImStapel, _einheit_original , _einheit_original ));
                // Writes the raster into the TIFF table and the file at the server path. On
                // failure, only this step's messages are added before returning.
                _erfgmld = _pgtifftabelle.Schreibe_r_nach_tiff_und_tiffdatei(_pgrastertabelle, tiffpfad_ACHTUNG_NETZWERKDIENST_MUSS_SCHREIBRECHTE_HABEN);
                if (_erfgmld.Status == false)
                {
                    Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
                    return false;
                }
                else
                {
                    List<SYVELIO.Protokollierung.Ereignis> umspeicherMeldungen;
                    // Copies the file of the same name from the server-path directory to the local
                    // directory. The result and umspeicherMeldungen are not evaluated here.
                    Allgemein.DateiUmspeichern(tiffpfad_ACHTUNG_NETZWERKDIENST_MUSS_SCHREIBRECHTE_HABEN.DirectoryName, tiffpfad_lokal.DirectoryName, tiffpfad_ACHTUNG_NETZWERKDIENST_MUSS_SCHREIBRECHTE_HABEN.Name, out umspeicherMeldungen,true);

                    // The TIFF file record points at the full local path. The TIFF table record
                    // below uses the table's full name.
                    Datenformate.Add("TiffDatei" + Suffix, new Allgemein.Tabelle_oder_Datei("Direktimport", "Export nach Tiffdatei", _tiffdateiformat.IdGuid, Id_Guid, "Tiffdatei", tiffpfad_lokal.FullName, "", NummerImStapel, _einheit_original, _einheit ));
                    Datenformate.Add("TiffTabelle" + Suffix, new Allgemein.Tabelle_oder_Datei("Direktimport", "Datenübertragung aus Rastertabelle", _pgtifftabelle.IdGuid, Id_Guid, "pg_Tiff_Tabelle", "", _pgtifftabelle.NameKomplett, NummerImStapel, _einheit_original, _einheit  ));
                    return true;
                }



            }
        }

        /// <summary>
        /// Reprojects this raster into ZielRasterTransformation. The point geometries and the
        /// raster are transformed to srid_ziel, the target's TIFF table and file are exported, and
        /// every entry in the target's Datenformate is written. Statistics and metadata are then
        /// refreshed and copied. tiffdateien_pgServer_lokal needs at least two entries: index 0 is
        /// the server-side file and index 1 gives the local directory.
        /// </summary>
        internal bool Transformation(Raster_Datenpaket ZielRasterTransformation, int srid_quelle_0_wenn_Zusatzinfo_fehlt, int srid_ziel, FileInfo[] tiffdateien_pgServer_lokal)
        {

            Console.WriteLine(srid);
            Prot.Meldungsliste.Clear();
            Dbpg.Meldungsliste.Clear();
            string __transformationtext = "Raster-Transformation (srid " + srid_quelle_0_wenn_Zusatzinfo_fehlt.ToString() + " nach " + srid_ziel.ToString() + ")";
            string _transfziel = "Transformiert";

            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Ü1", "Raster_" + __transformationtext + "()"));

            string _Meldung = "";
            // Reads SRID and proj4 from the geometry column of this package's table into the
            // wrapper. The reason for any failure arrives in _Meldung.
            if (!_pggeometrietabelle.proj4_und_SRID_aus_Geotabelleneigenschaften(Dbpg, out _Meldung))
            {
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, __transformationtext + "(von " + Id_Guid + ") > SRID und proj4 der geom-Spalte der Rastertabelle (" + _pggeometrietabelle.NameTabelle + ") konnte nicht eingelesen werden!)\r\n-----------------" + _Meldung + "\r\n-----------------",false,true,1));
                return false;
            }
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(PGGeometrieTabelle.NameTabelle + ".proj4_und_SRID_aus_Geotabelleneigenschaften()\r\n => srid = " + PGGeometrieTabelle.SRID + "\r\n => proj4 = " + PGGeometrieTabelle.Proj4));

            // A source srid of 0 or less skips the consistency check. A positive value must equal
            // the SRID stored on the geometry column, for example 31467 against a column SRID of
            // 25832 fails.
            if (srid_quelle_0_wenn_Zusatzinfo_fehlt > 0)
            {
                if (_pggeometrietabelle.SRID != srid_quelle_0_wenn_Zusatzinfo_fehlt)
                {
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, __transformationtext + " > das SRID der geom-Spalte der Rastertabelle (" + _pggeometrietabelle.NameTabelle + ") stimmt nicht dem SRID aus den Importpaketdetails!\r\n(" + _pggeometrietabelle.SRID + " vs. " + srid_quelle_0_wenn_Zusatzinfo_fehlt + ")",false,true,1));
                    return false;
                }
            }
            // Only one statement goes into this list: the target's INSERT that reprojects rows
            // from this package's geometry table to srid_ziel.
            List<string> _scriptliste = new List<string>();
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("nach srid: " + srid_ziel.ToString()));
            // The target wrapper builds the SQL, taking this package's geometry table as the
            // source.
            _scriptliste.Add(ZielRasterTransformation.PGGeometrieTabelle.InsertbefehlFürGeotabelleMitTrafo(Dbpg, _pggeometrietabelle, srid_ziel));

            // On failure, the SQL and the last database message are logged, and nothing in the
            // target is registered.
            if (!Dbpg.ScripteAusführen(_scriptliste))
            {
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, __transformationtext + ") > INSERT into " + ZielRasterTransformation._pggeometrietabelle.NameKomplett + " fehlgeschlagen!!!!!\r\nFehler beim Ausführen von SQL:\r\n--------------------------------------------\r\n" + string.Join("\r\n", _scriptliste) + "\r\n--------------------------------------------\r\n" + Dbpg.Meldungsliste.Last().Meldung_Text,false,true,1));
                return false;
            }
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, __transformationtext + ") > INSERT into " + ZielRasterTransformation._pggeometrietabelle.NameKomplett + " erfolgreich!\r\nSQL:\r\n--------------------------------------------\r\n" + string.Join("\r\n", _scriptliste),false,true,1));


            // Registers the target geometry table with this package's Id_Guid as the upper id and
            // the target's own index and units.
            ZielRasterTransformation.Datenformate.Add("GeomTabelle" + _transfziel, new Allgemein.Tabelle_oder_Datei("Transformation", __transformationtext, ZielRasterTransformation._pggeometrietabelle.IdGuid, Id_Guid, "pg_geomTabelle_" + _transfziel, "", ZielRasterTransformation._pggeometrietabelle.NameKomplett, ZielRasterTransformation.Index, ZielRasterTransformation.Einheit_original, ZielRasterTransformation.Einheit));

            // The scalar subquery picks this raster by _pgrastertabelle.IdGuid, and PostgreSQL
            // rejects it if more than one row matches. The transformed raster is inserted into the
            // table named by this package's raster wrapper, tagged with the target raster's
            // IdGuid. For example, srid_ziel 25832 yields ST_Transform((SELECT r ...), 25832).
            string _sqlTransformation = "INSERT INTO " + _pgrastertabelle.NameKomplett + " (r, comment, id_guid) \r\n SELECT ST_Transform(( SELECT r FROM " + _pgrastertabelle.NameKomplett + " WHERE id_guid = '" + _pgrastertabelle.IdGuid + "'), " + srid_ziel.ToString() + "),\r\n  '', '" + ZielRasterTransformation._pgrastertabelle.IdGuid + "'";
            // A failure here returns false after the geometry INSERT has already been committed by
            // the earlier call.
            if (!Dbpg.ScriptAusführen(_sqlTransformation))
            {
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, __transformationtext + " > INSERT into " + ZielRasterTransformation._pgrastertabelle.NameKomplett + " fehlgeschlagen!!!!!\r\nFehler beim Ausführen von SQL:\r\n--------------------------------------------\r\n" + string.Join("\r\n", _sqlTransformation) + "\r\n--------------------------------------------\r\n" + Dbpg.Meldungsliste.Last().Meldung_Text,false,true,1));
                return false;
            }
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, __transformationtext + " > INSERT into " + ZielRasterTransformation._pgrastertabelle.NameKomplett + " erfolgreich!\r\nSQL:\r\n--------------------------------------------\r\n" + string.Join("\r\n", _scriptliste),false,true,1));


            ZielRasterTransformation.Datenformate.Add("RasterTabelle" + _transfziel, new Allgemein.Tabelle_oder_Datei("Transformation", __transformationtext, ZielRasterTransformation._pgrastertabelle.IdGuid, Id_Guid, "pg_rasterTabelle_" + _transfziel, "", ZielRasterTransformation._pgrastertabelle.NameKomplett, ZielRasterTransformation.Index, ZielRasterTransformation.Einheit_original, ZielRasterTransformation.Einheit));

            // One result object is reused for the export and for every statistics and metadata
            // step below.
            Allgemein.ErfolgUndMeldungen _erfgmld = new Allgemein.ErfolgUndMeldungen();

            // 01:Schreibe die nagelneue Transformierte Rastertabelle in eine (ebenso nagelneue) GeoTiff-Tabelle 
            _erfgmld = ZielRasterTransformation.PGTiffTabelle.Schreibe_r_nach_tiff_und_tiffdatei(ZielRasterTransformation.PGRasterTabelle, tiffdateien_pgServer_lokal[0]);
            // A failed TIFF export only raises a message window. Execution continues to the file
            // copy and the registrations.
            if (!_erfgmld.Status) SYVELIO.MeldungsFenster.Zeigen(__transformationtext + ": Tifftabelle konnte nicht exportiert werden!" + Convert.ToString(_erfgmld.Meldungen.Last()));

            // 02:Kopie der ServerVersion des GeoTiffs auf lokalen Laufwerk
            List<SYVELIO.Protokollierung.Ereignis> umspeicherMeldungen;
            // Copies the exported file from the directory of entry 0 to the directory of entry 1,
            // keeping its name. The copy result is not checked.
            Allgemein.DateiUmspeichern(tiffdateien_pgServer_lokal[0].DirectoryName, tiffdateien_pgServer_lokal[1].DirectoryName, tiffdateien_pgServer_lokal[0].Name, out umspeicherMeldungen, true);

            // The local file path is built from the entry-1 directory, a backslash and the entry-0
            // file name, so the local copy has the same name as the server file.
            ZielRasterTransformation.Datenformate.Add("Tiffdatei_" + _transfziel, new Allgemein.Tabelle_oder_Datei("Transformation", "Export nach Tiffdatei", ZielRasterTransformation._tiffdateiformat.IdGuid, Id_Guid, "Tiffdatei_" + _transfziel, tiffdateien_pgServer_lokal[1].DirectoryName + "\\" + tiffdateien_pgServer_lokal[0].Name, "", NummerImStapel, ZielRasterTransformation.Einheit_original, ZielRasterTransformation.Einheit ));
            ZielRasterTransformation.Datenformate.Add("TiffTabelle_" + _transfziel, new Allgemein.Tabelle_oder_Datei("Transformation", "Datenübertragung aus Rastertabelle", ZielRasterTransformation._pgtifftabelle.IdGuid, Id_Guid, "pg_tiffTabelle_" + _transfziel, "", ZielRasterTransformation._pgtifftabelle.NameKomplett, ZielRasterTransformation.Index, ZielRasterTransformation.Einheit_original, ZielRasterTransformation.Einheit ));

            // Builds one INSERT per entry in the target's Datenformate, including any entries
            // registered on that package before this call. set_tabellen_sql runs before each
            // script is collected, and all scripts are then run in one batch.
            List<string> _x = new List<string>();
            foreach (KeyValuePair<string, Allgemein.Tabelle_oder_Datei> d in ZielRasterTransformation.Datenformate)
            {
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, d.Key + "\r\n  " + d.Value.get_INSERT_Script()));
                d.Value.set_tabellen_sql();
                _x.Add(d.Value.get_INSERT_Script());
            }

            // A failed batch stops the method before any statistics are computed.
            if (Dbpg.ScripteAusführen(_x) == false)
            {
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "6667 - Fehler beim Ausführen von Scriptes (" + __transformationtext + ")"));
                Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                return false;
            }

            // Statistiken / Metadaten
            _erfgmld = ZielRasterTransformation.PGRasterTabelle.Aktualisiere_RasterStatistik(MDB);
            // The raster's statistics and metadata are computed first, because the following steps
            // copy them from the raster to the other outputs.
            Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;

            // Metadata follows statistics on the target raster table. Any failure stops the chain.
            _erfgmld = ZielRasterTransformation.PGRasterTabelle.Aktualisiere_RasterMetadaten(MDB);
            Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;
            // The raster's metadata and statistics are copied to the geometry table, then the TIFF
            // table, then the TIFF file, in that order. The first false status returns false, and
            // later targets are not updated.
            _erfgmld = ZielRasterTransformation.PGRasterTabelle.KopiereMetadatenNach(ZielRasterTransformation.PGGeometrieTabelle, MDB);
            Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;
            _erfgmld = ZielRasterTransformation.PGRasterTabelle.KopiereStatistikNach(ZielRasterTransformation.PGGeometrieTabelle, MDB);
            Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;

            // The same copy pair is applied to the TIFF table.
            _erfgmld = ZielRasterTransformation.PGRasterTabelle.KopiereMetadatenNach(ZielRasterTransformation.PGTiffTabelle, MDB);
            Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;
            _erfgmld = ZielRasterTransformation.PGRasterTabelle.KopiereStatistikNach(ZielRasterTransformation.PGTiffTabelle, MDB);
            Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;

            // And finally to the TIFF file descriptor.
            _erfgmld = ZielRasterTransformation.PGRasterTabelle.KopiereMetadatenNach(ZielRasterTransformation.TiffDatei, MDB);
            Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;
            _erfgmld = ZielRasterTransformation.PGRasterTabelle.KopiereStatistikNach(ZielRasterTransformation.TiffDatei, MDB);
            Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;


            return true;
        }

        /// <summary>
        /// Resamples this raster into raster_Rescaled using an SQL template from MDB. The new
        /// raster is exported to a TIFF table and file, copied locally, and converted to point
        /// geometry. Its records are written, and its statistics and metadata are refreshed and
        /// copied. Records use Id_Upper as the upper id, whereas Transformation uses Id_Guid.
        /// </summary>
        internal bool Rescale(Raster_Datenpaket raster_Rescaled, string raum_resampling_methode, string raum_rescale_x, string raum_rescale_y, FileInfo[] tiffdateien_pgServer_lokal)
        {
            string __transformationtext = "Neuskalierung Raster";
            string _transfziel = "Neuskalierung";
            string funktionsname = "Neuabtastung eines Rasters";

            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Ü1", "Raster_" + __transformationtext + "()"));
            Allgemein.ErfolgUndMeldungen _erfgmld = new Allgemein.ErfolgUndMeldungen();
            // Checks the inputs before they are put into SQL. The method may contain only letters
            // and underscores, and an empty string passes. Each factor must be an optionally
            // signed number with one "." or "," decimal part, so "0,5", "-2" and "2.5" pass while
            // ".5" and "1e3" fail. A null factor becomes "", which fails the number pattern, so
            // the Replace calls below never see null.
            if (!Regex.IsMatch(raum_resampling_methode ?? "", "^[A-Za-z_]*$")
                || !Regex.IsMatch(raum_rescale_x ?? "", @"^-?[0-9]+([.,][0-9]+)?$")
                || !Regex.IsMatch(raum_rescale_y ?? "", @"^-?[0-9]+([.,][0-9]+)?$"))
            {
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "7855 - Ungültige Parameter für " + __transformationtext));
                return false;
            }
            // The SQL template comes from the "Wert" column of the AllgParameter query. Its named
            // placeholders are filled by plain string replacement.
            string sql = this.MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdatenpaket > Raster > Rescale Raster"]["Wert"];
            sql = sql.Replace("PH_ID_GUID_RASTER_NEU", raster_Rescaled._pgrastertabelle.IdGuid);
            sql = sql.Replace("PH_ID_GUID_RASTER_ALT", PGRasterTabelle.IdGuid);
            sql = sql.Replace("PH_COMMENT", "NeuskalierungEinzel");

            // The factors are sent with a decimal point, so "0,5" is inserted as 0.5.
            sql = sql.Replace("PH_RESCALE_ALGO", raum_resampling_methode);
            sql = sql.Replace("PH_RESCALE_X", raum_rescale_x.Replace(",", "."));
            sql = sql.Replace("PH_RESCALE_Y", raum_rescale_y.Replace(",", "."));
            // A failed resample returns false with the database messages, before anything is
            // registered on raster_Rescaled.
            if (!Dbpg.ScriptAusführen(sql))
            {
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "7855 - Fehler beim Ausführen eines Scriptes (" + __transformationtext + ")"));
                Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                return false;
            }
            else
            {
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false,  __transformationtext + " > INSERT into " + raster_Rescaled._pgrastertabelle.NameKomplett + " erfolgreich!\r\nSQL:\r\n--------------------------------------------\r\n" + string.Join("\r\n", sql), false, true, 1));
                // Registers the new raster table in raster_Rescaled's Datenformate. The loop
                // further down writes it together with the other entries.
                raster_Rescaled.Datenformate.Add("RasterTabelle" + _transfziel, new Allgemein.Tabelle_oder_Datei(_transfziel, __transformationtext, raster_Rescaled._pgrastertabelle.IdGuid, Id_Upper, "pg_rasterTabelle_" + _transfziel, "", raster_Rescaled._pgrastertabelle.NameKomplett, raster_Rescaled.Index,
                                              raster_Rescaled.Einheit_original,
                                                                               raster_Rescaled.Einheit));
                 // A failed TIFF export stops the method before the file copy and registrations
                 // that follow.
                 _erfgmld = raster_Rescaled.PGTiffTabelle.Schreibe_r_nach_tiff_und_tiffdatei(raster_Rescaled.PGRasterTabelle, tiffdateien_pgServer_lokal[0]);
                 Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
                 // A failed export leaves only the raster registration in Datenformate, which has
                 // not been written yet.
                 if (_erfgmld.Status == false) return false;
                List<SYVELIO.Protokollierung.Ereignis> umspeicherMeldungen;
                // Copies the server-side TIFF to the directory of entry 1 under the same name. The
                // result is not checked.
                Allgemein.DateiUmspeichern(tiffdateien_pgServer_lokal[0].DirectoryName, tiffdateien_pgServer_lokal[1].DirectoryName, tiffdateien_pgServer_lokal[0].Name, out umspeicherMeldungen,true);

                // The Raster2Geom template fills the target's geometry table from its raster,
                // addressed by the two IdGuids.
                string script = this.MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Datenpaket > Raster2Geom"]["Wert"];
                script = script.Replace("PHIdGuidGeom", raster_Rescaled.PGGeometrieTabelle.IdGuid);
                script = script.Replace("PHIdGuidRaster", raster_Rescaled.PGRasterTabelle.IdGuid); //Annahme: raster.idguid entspricht tiff.idguid
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false,script));
                // On failure, the database messages are logged before the failure note, and the
                // method returns false.
                if(!Dbpg.ScriptAusführen(script))
                {
                    Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true,"\r\n//  Funktion " + funktionsname + " nicht erfolgreich!!"));
                    return false;
                }
                else
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false,"\r\n//  Funktion " + funktionsname + " erfolgreich ausgeführt'"));

                // This geometry record is written directly rather than added to Datenformate, so
                // the batch loop below does not write it a second time.
                Allgemein.Tabelle_oder_Datei td = new Allgemein.Tabelle_oder_Datei(_transfziel, "Datenübertragung aus Rastertabelle", raster_Rescaled._pggeometrietabelle.IdGuid, Id_Upper, "pg_geomTabelle_" + _transfziel, "", raster_Rescaled._pggeometrietabelle.NameKomplett, raster_Rescaled.Index,
                                              raster_Rescaled.Einheit_original,
                                                                               raster_Rescaled.Einheit);
                // set_tabellen_sql is called before the INSERT script is fetched, the same order
                // as in the loops.
                td.set_tabellen_sql();
                if (Dbpg.ScriptAusführen(td.get_INSERT_Script()) == false)
                {
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "pgTiff - Fehler beim Schreiben des Datenformats (" + __transformationtext + ")"));
                    Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                    return false;
                }

                // The file name stored on the descriptor is the local path: the entry-1 directory
                // plus the entry-0 file name.
                raster_Rescaled._tiffdateiformat.NameDatei = tiffdateien_pgServer_lokal[1].DirectoryName + "\\" + tiffdateien_pgServer_lokal[0].Name;
                raster_Rescaled.Datenformate.Add("Tiffdatei_" + _transfziel, new Allgemein.Tabelle_oder_Datei(_transfziel, "Export nach Tiffdatei", raster_Rescaled._tiffdateiformat.IdGuid, Id_Upper, "Tiffdatei_" + _transfziel, raster_Rescaled._tiffdateiformat.NameDatei, "", raster_Rescaled.Index,
                                              raster_Rescaled.Einheit_original,
                                                                               raster_Rescaled.Einheit));
                raster_Rescaled.Datenformate.Add("TiffTabelle_" + raster_Rescaled, new Allgemein.Tabelle_oder_Datei(_transfziel, "Datenübertragung aus Rastertabelle", raster_Rescaled._pgtifftabelle.IdGuid, Id_Upper, "pg_tiffTabelle_" + _transfziel, "", raster_Rescaled._pgtifftabelle.NameKomplett, raster_Rescaled.Index,
                                              raster_Rescaled.Einheit_original,
                                                                               raster_Rescaled.Einheit));

                // Writes every entry in raster_Rescaled.Datenformate in one batch.
                // set_tabellen_sql runs on each entry before its script is collected.
                List<string> _x = new List<string>();
                foreach (KeyValuePair<string, Allgemein.Tabelle_oder_Datei> d in raster_Rescaled.Datenformate)
                {
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, d.Key + "\r\n  " + d.Value.get_INSERT_Script()));
                    d.Value.set_tabellen_sql();
                    _x.Add(d.Value.get_INSERT_Script());
                }

                // A failed batch stops the method before statistics are refreshed.
                if (Dbpg.ScripteAusführen(_x) == false)
                {
                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "8145 - Fehler beim Ausführen von Scriptes (" + __transformationtext + ")"));
                    Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                    return false;
                }

                // Statistics and metadata are computed on the new raster first, and then copied to
                // the TIFF table, the geometry table and the TIFF file. The first false status
                // returns false.
                _erfgmld = raster_Rescaled.PGRasterTabelle.Aktualisiere_RasterStatistik(MDB);
                Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
                if (_erfgmld.Status == false) return false;

                _erfgmld = raster_Rescaled.PGRasterTabelle.Aktualisiere_RasterMetadaten(MDB);
                Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
                if (_erfgmld.Status == false) return false;

                // Copies to the TIFF table.
                _erfgmld = raster_Rescaled.PGRasterTabelle.KopiereMetadatenNach(raster_Rescaled.PGTiffTabelle, MDB);
                Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
                if (_erfgmld.Status == false) return false;
                _erfgmld = raster_Rescaled.PGRasterTabelle.KopiereStatistikNach(raster_Rescaled.PGTiffTabelle, MDB);
                Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
                if (_erfgmld.Status == false) return false;

                // Copies to the geometry table.
                _erfgmld = raster_Rescaled.PGRasterTabelle.KopiereMetadatenNach(raster_Rescaled.PGGeometrieTabelle, MDB);
                Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
                if (_erfgmld.Status == false) return false;
                _erfgmld = raster_Rescaled.PGRasterTabelle.KopiereStatistikNach(raster_Rescaled.PGGeometrieTabelle, MDB);
                Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
                if (_erfgmld.Status == false) return false;

                // Copies to the TIFF file descriptor.
                _erfgmld = raster_Rescaled.PGRasterTabelle.KopiereMetadatenNach(raster_Rescaled.TiffDatei, MDB);
                Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
                if (_erfgmld.Status == false) return false;
                _erfgmld = raster_Rescaled.PGRasterTabelle.KopiereStatistikNach(raster_Rescaled.TiffDatei, MDB);
                Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
                if (_erfgmld.Status == false) return false;
            }

            return true;
        }

        /// <summary>
        /// Computes Zielraster from this raster with a formula in which WERT stands for each cell
        /// value. It then writes and copies the TIFF outputs, rebuilds point geometry, writes each
        /// record directly with ScriptAusführen, and copies statistics and metadata.
        /// Zielraster.Datenformate is not used.
        /// </summary>
        public bool Raster_Rechner_1_Raster(string id_upper, Raster_Datenpaket Zielraster, string bezeichner_eindeutig, string formel, List<SYVELIO.Protokollierung.Ereignis> meldlisterein, out List<SYVELIO.Protokollierung.Ereignis> meldlisteretour, FileInfo[] tiffdateien_pgServer_lokal)
        {
            Allgemein.ErfolgUndMeldungen _erfgmld = new Allgemein.ErfolgUndMeldungen();
            // meldlisteretour is the same list object as meldlisterein, so messages are appended
            // to the caller's list. Some later steps log to Prot instead.
            meldlisteretour = meldlisterein;
            string funktionsname = "Neuberechnung eines Rasters mittels Formel";
            string entstehungsvorgang = "Berechnung";
            string _transfziel = "transformiert_berechnet";

            // Each WERT becomes "[rast.val] " with a trailing space. The match is case-sensitive,
            // so "wert" is left as it is and then fails the character check.
            formel = formel.Replace("WERT", "[rast.val] ");

            Allgemein.Tabelle_oder_Datei td = null;

            // With every "[rast.val]" removed, only digits, whitespace, ".", ",", "+", "-", "*",
            // "/", "(", ")" and "^" may remain. For example, "(WERT-1)*10" becomes "([rast.val]
            // -1)*10" and then "( -1)*10", which passes, while "WERT*x" fails. An empty formula
            // also passes.
            if (!Regex.IsMatch(formel.Replace("[rast.val]", ""), @"^[0-9\s\.\,\+\-\*/\(\)\^]*$"))
            {
                meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(true,
                    "Ist dies\r\n" +
                    "    ----> " + formel + "     <---\r\n" +
                    "eine gültige Formel?\r\n" +
                    "(es darf als Platzhalter nur WERT verwendet werden (ist hier durch [rast.val] ersetzt), ansonsten dürfen nur einfache Rechenoperatoren und Zahlen verwendet werden.\r\n" +
                    "Beispiel: WERT/1000   (WERT-1)*10 \r\n" +
                    "Vorsichtig bei Division durch WERT (evtl Division durch 0!)"));
                return false;
            }

            // The SQL template comes from the AllgParameter query. The formula and the source and
            // target raster IdGuids replace its placeholders.
            string sql = this.MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Datenpaket > Raster > Rasterrechner 1 Raster"]["Wert"];
            sql = sql.Replace("PHFormel", formel);
            sql = sql.Replace("PHIdGuidVon", PGRasterTabelle.IdGuid);
            sql = sql.Replace("PHIdGuidNach", Zielraster.PGRasterTabelle.IdGuid);
            meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(false, sql));
            // On failure, the database messages are logged together with a hint on the allowed
            // formula syntax.
            if (!Dbpg.ScriptAusführen(sql))
            {
                meldlisteretour.AddRange(Dbpg.Meldungsliste);
                meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(true,
                                             "\r\n//  Funktion " + funktionsname + " nicht erfolgreich!!"));
                meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(true,
                    "Ist dies\r\n" +
                    "    ----> " + formel + "     <---\r\n" +
                    "eine gültige Formel?\r\n" +
                    "(es darf als Platzhalter nur WERT verwendet werden (ist hier durch [rast.val] ersetzt), ansonsten dürfen nur einfache Rechenoperatoren und Zahlen verwendet werden.\r\n" +
                    "Beispiel: WERT/1000   (WERT-1)*10 \r\n" +
                    "Vorsichtig bei Division durch WERT (evtl Division durch 0!)"));
                return false;

            }
            else
                meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(false,      "\r\n//  Funktion " + funktionsname + " erfolgreich ausgeführt'"));
            // The raster record's description contains the formula. get_INSERT_Script is called
            // here without a prior set_tabellen_sql.
            td = new Allgemein.Tabelle_oder_Datei(entstehungsvorgang, "Neuberechnung mit Formel " + formel, Zielraster._pgrastertabelle.IdGuid, id_upper, "pg_RasterDatensatz_" + _transfziel, "", Zielraster._pgrastertabelle.NameKomplett, Zielraster.Index,
                                              Zielraster.Einheit_original,
                                                                               Zielraster.Einheit);
            if (!Dbpg.ScriptAusführen(td.get_INSERT_Script()))
            {
                meldlisteretour.AddRange(Dbpg.Meldungsliste);
                meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(true, "Funktion " + funktionsname + " nicht erfolgreich; " + entstehungsvorgang + " wurde durchgeführt, Ergebnis konnte aber nicht gespeichert werden mittels\r\n " + td.get_INSERT_Script()));
                return false;
            }
           
            // Statistics and metadata are refreshed on the target raster before the TIFF export.
            _erfgmld = Zielraster.PGRasterTabelle.Aktualisiere_RasterStatistik(MDB);
            meldlisteretour.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;

            _erfgmld = Zielraster.PGRasterTabelle.Aktualisiere_RasterMetadaten(MDB);
            meldlisteretour.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;

            // Exports the target raster to its TIFF table and to the server-side file in entry 0.
            _erfgmld = Zielraster.PGTiffTabelle.Schreibe_r_nach_tiff_und_tiffdatei(Zielraster.PGRasterTabelle, tiffdateien_pgServer_lokal[0]);
            meldlisteretour.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;

            List<SYVELIO.Protokollierung.Ereignis> umspeicherMeldungen;
            // Unlike in the other methods, a failed copy is checked here: it returns false with
            // the copy messages.
            if(Allgemein.DateiUmspeichern(tiffdateien_pgServer_lokal[0].DirectoryName, tiffdateien_pgServer_lokal[1].DirectoryName, tiffdateien_pgServer_lokal[0].Name, out umspeicherMeldungen,true)==false)
            {
                meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(true,"DateiUmspeichern fehlgeschlagen!"));
                meldlisteretour.AddRange(umspeicherMeldungen);
                return false;
            }
            

            // From here until the copy to the TIFF file descriptor, failures are logged to Prot
            // rather than meldlisteretour.
            td = new Allgemein.Tabelle_oder_Datei(entstehungsvorgang, "Datenübertragung aus Rastertabelle", Zielraster._pgtifftabelle.IdGuid, id_upper, "pg_tiffTabelle_" + _transfziel, "", Zielraster._pgtifftabelle.NameKomplett, Zielraster.Index,
                                             Zielraster.Einheit_original,
                                                                              Zielraster.Einheit);
            td.set_tabellen_sql();
            if (Dbpg.ScriptAusführen(td.get_INSERT_Script()) == false)
            {
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "pgTiff - Fehler beim Schreiben des Datenformats (" + entstehungsvorgang + ")"));
                Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                return false;
            }


            // The TIFF file record uses the local path built from the entry-1 directory and the
            // entry-0 file name.
            td = new Allgemein.Tabelle_oder_Datei(entstehungsvorgang, "Export nach Tiffdatei", Zielraster._tiffdateiformat.IdGuid, id_upper, "Tiffdatei_" + _transfziel, tiffdateien_pgServer_lokal[1].DirectoryName + "\\" + tiffdateien_pgServer_lokal[0].Name, "", Zielraster.Index,
                                         Zielraster.Einheit_original,
                                                                          Zielraster.Einheit);
            td.set_tabellen_sql();
            if (Dbpg.ScriptAusführen(td.get_INSERT_Script()) == false)
            {
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Tiffdatei - Fehler beim Schreiben des Datenformats (" + entstehungsvorgang + ")"));
                Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                return false;
            }



            // Copies the raster's metadata and statistics to the TIFF table and then to the TIFF
            // file descriptor.
            _erfgmld = Zielraster.PGRasterTabelle.KopiereMetadatenNach(Zielraster.PGTiffTabelle, MDB);
            Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;
            _erfgmld = Zielraster.PGRasterTabelle.KopiereStatistikNach(Zielraster.PGTiffTabelle, MDB);
            Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;

            _erfgmld = Zielraster.PGRasterTabelle.KopiereMetadatenNach(Zielraster.TiffDatei, MDB);
            meldlisteretour.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;
            _erfgmld = Zielraster.PGRasterTabelle.KopiereStatistikNach(Zielraster.TiffDatei, MDB);
            meldlisteretour.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;

            // Rebuilds the target's point geometry from its new raster with the shared Raster2Geom
            // template.
            sql = this.MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Datenpaket > Raster2Geom"]["Wert"];
            sql = sql.Replace("PHIdGuidGeom", Zielraster.PGGeometrieTabelle.IdGuid);
            sql = sql.Replace("PHIdGuidRaster", Zielraster.PGRasterTabelle.IdGuid);
            
            meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(false, sql));
            if (!Dbpg.ScriptAusführen(sql))
            {
                meldlisteretour.AddRange(Dbpg.Meldungsliste);
                meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(true,"\r\n//  Funktion " + funktionsname + " nicht erfolgreich!!"));
                return false;
            }
            else
                meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(false, "\r\n//  Funktion " + funktionsname + " erfolgreich ausgeführt'"));

            // Registers the geometry table directly, and then copies the raster's metadata and
            // statistics to it last.
            td = new Allgemein.Tabelle_oder_Datei(entstehungsvorgang, "Datenübertragung aus Rastertabelle", Zielraster._pggeometrietabelle.IdGuid, id_upper, "pg_geomTabelle_" + _transfziel, "", Zielraster._pggeometrietabelle.NameKomplett, Zielraster.Index,
                                             Zielraster.Einheit_original,
                                                                              Zielraster.Einheit);
            td.set_tabellen_sql();
            if (Dbpg.ScriptAusführen(td.get_INSERT_Script()) == false)
            {
                Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "pgTiff - Fehler beim Schreiben des Datenformats (" + entstehungsvorgang + ")"));
                Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                return false;
            }

            _erfgmld = Zielraster.PGRasterTabelle.KopiereMetadatenNach(Zielraster.PGGeometrieTabelle, MDB);
            Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;
            _erfgmld = Zielraster.PGRasterTabelle.KopiereStatistikNach(Zielraster.PGGeometrieTabelle, MDB);
            Prot.Meldungsliste.AddRange(_erfgmld.Meldungen);
            if (_erfgmld.Status == false) return false;

            return true;
        }


        /// <summary>
        /// Computes summary statistics over column r of gtab and shows them as a table in the HTML
        /// protocol. A failure is logged without ending the process.
        /// </summary>
        internal void Raster_Werteanalyse(Pggeomtabelle gtab, string pgraster_id_guid)
        {
            Prot.Meldungsliste.Clear();
            Dbpg.Meldungsliste.Clear();
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Ü1", "Zwischenschritt - > Raster_Werteanalyse()"));
            // ST_SummaryStatsAgg(r, 1, TRUE, 1) aggregates band 1 over all rows of the table,
            // excludes nodata pixels, and uses a sample of 1, meaning every pixel. Each statistic
            // is rounded to 3 decimals, so a mean of 12.34567 shows as 12.346.
            string sql = " SELECT  \t(stats).count AS anzahl,  " +
                "\tround((stats).sum::numeric, 3) AS summe,  " +
                "\tround((stats).mean::numeric, 3) as mittel,  " +
                "\tround((stats).stddev::numeric, 3) AS standardabweichung,  " +
                "\tround((stats).min::numeric, 3) as min,  " +
                "\tround((stats).max::numeric, 3) AS max  " +
                "FROM (  \tSELECT  \t\tST_SummaryStatsAgg(r, 1, TRUE, 1) AS stats  " +
                "\tFROM " + gtab.NameKomplett + " ) bar ";
            Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, sql,false,true,1));
           
            // The query result is read back under its own name; a failed query gives an empty
            // table.
            string abfragename = "Werteanalyse_Raster " + gtab.NameKomplett + "_" + pgraster_id_guid;
            // On success, the first row of the named result is read as a column-to-value
            // dictionary. On failure, null is passed on.
            Dictionary<string, string> werte = Dbpg.Abfrage(abfragename, sql, "anzahl") ? Dbpg.AbfragenDict[abfragename].Values.First() : null;
            HtmlProt.BodyElemente.Append(HtmlProtokollierung.Erstelle_Tabelle("Werteanalyse / Raster " + Bezeichner, werte,Datenverzeichnis));
            // Only the most recent database message is copied into the protocol.
            Prot.Meldungsliste.Add(Dbpg.Meldungsliste.Last());
            Prot.Status = Dbpg.Status; 
            // Logs a failed status but keeps the connection open and returns normally.
            StatusermittelnNichtschliessen();
        }

        /// <summary>
        /// Replaces polytabelle with one polygon per pixel taken from every raster row in
        /// rastertabelle, and returns the same wrapper it was given. A database failure ends the
        /// process.
        /// </summary>
        internal Pggeomtabelle Raster2poly(Pggeomtabelle rastertabelle, Pggeomtabelle polytabelle)
        {
            List<string> __scriptliste = new List<string>();
            // The drop runs first, so the CREATE TABLE AS always starts from an empty target, and
            // both statements go in one call.
            __scriptliste.Add("DROP TABLE IF EXISTS " + polytabelle.NameKomplett);
            // ST_PixelAsPolygons(r, 1, true) covers band 1 only and leaves out nodata pixels. Each
            // row carries the pixel's column x, row y, its value cast to double precision, and its
            // polygon.
            __scriptliste.Add(" CREATE TABLE " + polytabelle.NameKomplett + " AS  SELECT(gv).x, (gv).y, (gv).val::double precision as val,   (gv).geom  FROM(      SELECT ST_PixelAsPolygons(r, 1, true) gv      FROM " + rastertabelle.NameKomplett + "   ) foo");
            Dbpg.ScripteAusführen(__scriptliste);
            __scriptliste.Clear();
            // Exits the process if the database status is false after the script call.
            Statusermittelnggfschliessen();
            return polytabelle;
        }

        /// <summary>
        /// Pair of doubles used for grid size, corner, scale and skew. In this class Rechts is
        /// always the x axis and Hoch the y axis.
        /// </summary>
        public class Tupel
        {
            /// <summary>
            /// Sets both components. The parameterless form leaves both at 0.
            /// </summary>
            public Tupel(double __rechts, double __hoch)
            {
                Rechts = __rechts;
                Hoch = __hoch;
            }
            public Tupel()
            {
            }
            public double Rechts { get; set; }
            public double Hoch { get; set; }
        }

        /// <summary>
        /// One sample point holding a value of one of three kinds. Only the field matching the
        /// constructor used is set; the others keep 0 or "". Rasterimport2geom reads only DWert, so
        /// triples built with the string or int constructor are inserted with value 0.
        /// </summary>
        public class Triple
        {
            double _doublewert;
            int _intwert;
            double _rechts;
            double _hoch;
            string _stringwert = "";

            /// <summary>
            /// Sets DWert. IWert stays 0 and SWert stays "".
            /// </summary>
            public Triple(double __rechts, double __hoch, double _dwert)
            {
                _rechts = __rechts;
                _hoch = __hoch;
                _doublewert = _dwert;
            }
            /// <summary>
            /// Sets SWert. DWert and IWert stay 0.
            /// </summary>
            public Triple(double __rechts, double __hoch, string _swert)
            {
                _rechts = __rechts;
                _hoch = __hoch;
                _stringwert = _swert;
            }
            /// <summary>
            /// Sets IWert. DWert stays 0 and SWert stays "".
            /// </summary>
            public Triple(double __rechts, double __hoch, int _iwert)
            {
                _rechts = __rechts;
                _hoch = __hoch;
                _intwert = _iwert;
            }
            public double Rechts
            {
                get { return _rechts; }
            }
            public double Hoch
            {
                get { return _hoch; }
            }
            public double DWert
            {
                get { return _doublewert; }
            }
            /// <summary>
            /// The only value that can be changed after construction.
            /// </summary>
            public int IWert
            {
                get { return _intwert; }
                set { _intwert = value; }
            }
            public string SWert
            {
                get { return _stringwert; }
            }
        }
    }


}
