// MoRE-Vorverarbeitung (014): Erstanalyse einer GeoTIFF-Importdatei, wie syneVo ("MoRE: VV: Raster Importdatei
// Erstanalyse") sie aufruft: new VV("r"), Importdatei_Erstanalyse(id). Parameter aus cvUDV.mdb, Daten in PostGIS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using global::MoRE.Vorverarbeitung;
using Npgsql;
using Xunit;

namespace Tests.MoRE
{
    /// <summary>
    /// Runs the preprocessing type VV end to end against a PostGIS database and a temporary working
    /// folder. Arbeitsordner creates the folder with a cvUDV.mdb that holds the connection data and
    /// parameters. The helpers write a GeoTIFF, NetCDF or shapefile into it and register it in
    /// vv_daten.t_imp_dateien under the constant Id, and Vorverarbeiten runs one step with that
    /// folder as the current directory while dialogs are answered automatically. The helpers build
    /// on each other in a fixed order: first analysis, then a raster subset from an import package,
    /// then an intersection with a hand-built vector package. Each test checks the rows, raster
    /// values, messages or log files the step left behind; the xUnit collection attribute keeps
    /// tests of collection MoRE from running in parallel, which matters because the current
    /// directory is process-wide.
    /// </summary>
    [Collection("MoRE")]
    public class VorverarbeitungTests
    {
        /// <summary>
        /// Shared id_guid of the import file in every test: it is the t_imp_dateien key, the
        /// argument to Importdatei_Erstanalyse and Instanziiere, and the id_upper of the file's
        /// tags, so the queries below filter on it.
        /// </summary>
        private const string Id = "imp-0001";

        /// <summary>VV sucht das GDAL-Paketverzeichnis neben seiner Assembly (im Testlauf evtl. ein Schattenverzeichnis).</summary>
        private static void GdalVerzeichnisNebenVV()
        {
            // Only the directory is created, no files go into it; Directory.CreateDirectory does
            // nothing if it already exists, so calling this before every step is harmless.
            string ziel = Path.Combine(Path.GetDirectoryName(typeof(VV).Assembly.Location), "release-1911-x64-gdal-2-4-2-mapserver-7-4-0", "bin", "gdal", "csharp");
            Directory.CreateDirectory(ziel);
        }

        /// <summary>
        /// Builds a fresh working folder for one test and writes cvUDV.mdb into it; returns the
        /// folder path, which later serves as pfad and ausgabepfad of the import file.
        /// </summary>
        private static string Arbeitsordner(PgDatenbank pg)
        {
            // The GUID in format "N" (32 hex digits, no hyphens) makes the folder unique per call,
            // so tests never share files.
            string ordner = Path.Combine(Path.GetTempPath(), "more_vv_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            // Connection settings come from the standard libpq environment variables and fall back
            // to fixed local defaults when a variable is unset.
            string pgHost = Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1";
            string pgPort = Environment.GetEnvironmentVariable("PGPORT") ?? "55432";
            string pgUser = Environment.GetEnvironmentVariable("PGUSER") ?? "postgres";
            // Lines beginning with "--" are dropped before joining, so whole-line SQL comments in
            // the parameter script never reach the Jet engine; indented comment lines would stay.
            // The placeholder 'AUSGABEPFAD' becomes the folder path with a trailing slash, so a
            // value like '/tmp/more_vv_ab12/' ends in a separator.
            string parameter = string.Join("\n", File.ReadAllLines(PgDatenbank.Pfad("014_MoREVorverarbeitung/sql/vv_parameter.sql"))
                                                   .Where(z => !z.StartsWith("--"))).Replace("'AUSGABEPFAD'", "'" + ordner + "/'");
            // The Npgsql connection string carries the placeholders ^Datenquelle and ^Anmeldename,
            // which match the columns of the T_Daten_Quellen row filled with the test database
            // name, the user and an empty password; Pooling=false stops pooled connections from
            // outliving a single step.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(ordner, "cvUDV.mdb"), $@"
CREATE TABLE T_Daten_Quellen (Name TEXT(255), Datenquelle TEXT(255), Anmeldename TEXT(255), Kennwort TEXT(255), Provider TEXT(255));
CREATE TABLE T_Daten_Provider (Name TEXT(255), Verbindungsstring MEMO);
CREATE TABLE T_Allgemeine_Parameter (Name TEXT(255), Wert MEMO);
CREATE TABLE T_Sachdaten_Tabellen (Id TEXT(255), [SQL] MEMO, SQL_MutterIdKlausel MEMO);
INSERT INTO T_Daten_Quellen VALUES ('postgres', '{pg.Name}', '{pgUser}', '', 'Npgsql');
INSERT INTO T_Daten_Provider VALUES ('Npgsql', 'Host={pgHost};Port={pgPort};Database=^Datenquelle;Username=^Anmeldename;Pooling=false');
" + parameter);
            // The caller must still delete this folder; tests do it as their last statement, so a
            // failing assertion leaves the folder behind.
            return ordner;
        }

        /// <summary>ein GeoTIFF (Vorgabe: 3 x 2 Pixel, EPSG:25832), von PostGIS geschrieben</summary>
        private static void GeoTiffSchreiben(PgDatenbank pg, string datei, string raster = null)
        {
            // Writes the bytes of ST_AsTIFF straight to the file, so the test image is produced by
            // PostGIS and needs no GDAL calls in the test itself.
            using (var c = new NpgsqlConnection(pg.Verbindungsstring))
            {
                c.Open();
                // PostGIS enables no GDAL drivers by default, so the SET must come before
                // ST_AsTIFF in the same session. The raster argument replaces the whole default
                // expression: 3 x 2 cells of 100 m, top-left corner 500000/5600000, band 32BF with
                // nodata -9999, rows 1 2 3 and 4 5 6.
                using (var cmd = new NpgsqlCommand(@"SET postgis.gdal_enabled_drivers = 'GTiff';
SELECT ST_AsTIFF(" + (raster ?? @"ST_SetValues(ST_AddBand(ST_MakeEmptyRaster(3, 2, 500000, 5600000, 100, -100, 0, 0, 25832), '32BF'::text, 1, -9999),
       1, 1, 1, ARRAY[[1,2,3],[4,5,6]]::double precision[][])") + ")", c))
                    File.WriteAllBytes(datei, (byte[])cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Short form for the first analysis step on Id; the default anwendung "r" suits raster
        /// files, vector files pass "v".
        /// </summary>
        private static bool Erstanalyse(string ordner, string anwendung = "r")
        {
            return Vorverarbeiten(ordner, anwendung, vorverarbeitung => vorverarbeitung.Importdatei_Erstanalyse(Id));
        }

        /// <summary>ein Schritt der Vorverarbeitung im Arbeitsordner (cvUDV.mdb), Meldungsfenster werden geschlossen</summary>
        private static bool Vorverarbeiten(string ordner, string anwendung, Func<VV, bool> schritt, params string[] eingaben)
        {
            // Saves the current directory so the finally block can restore it even when the step
            // or an assertion throws.
            string vorher = Environment.CurrentDirectory;
            // Captured by the lambda below; it stays false unless the step completes and returns
            // true.
            bool ok = false;
            try
            {
                // The step runs with the working folder as current directory, where cvUDV.mdb lies
                // and where log files such as VorvProt_via_Program_MoRE.txt are read from
                // afterwards.
                Environment.CurrentDirectory = ordner;
                // Called on every step because each test uses a new folder, while the directory
                // sits beside the VV assembly, whose location can differ between runs.
                GdalVerzeichnisNebenVV();
                Dialoge.Schliessend(() =>
                {
                    // A new VV object per step, built inside the dialog wrapper so any dialog
                    // opened by the constructor is also handled.
                    var vorverarbeitung = new VV(parAnwendung: anwendung);
                    // A false GdalStatus stops the test here, before any step runs.
                    Assert.True(vorverarbeitung.GdalStatus);
                    ok = schritt(vorverarbeitung);
                }, f =>
                {
                    // Eingaben eines VV-Dialogs in seine beschreibbaren Felder, dann OK
                    if (!(f is PRJ_MoRE_Vorverarbeitung.Forms.VV_Dialog)) return;
                    // Writable text boxes in the order of the form's Controls collection get the
                    // inputs in order; there must be at least as many as inputs, otherwise
                    // felder[i] throws. Rescaling passes "50", "50", "Hoehe50".
                    var felder = f.Controls.OfType<System.Windows.Forms.TextBox>().Where(t => !t.ReadOnly).ToList();
                    for (int i = 0; i < eingaben.Length; i++) felder[i].Text = eingaben[i];
                    // Every VV_Dialog is confirmed with OK, also when no inputs are given; other
                    // forms are left to the wrapper.
                    f.DialogResult = System.Windows.Forms.DialogResult.OK;
                });
            }
            finally
            {
                // Restores the directory on success and on exception alike, since the current
                // directory is shared by the whole process.
                Environment.CurrentDirectory = vorher;
            }
            // Returns the step's own result; callers assert true or false on it.
            return ok;
        }

        /// <summary>GeoTIFF hoehe.tif als Importdatei, Raster-Erstanalyse</summary>
        private static string HoeheErstanalysieren(PgDatenbank pg, string raster = null)
        {
            // Order matters: folder and mdb first, then the GeoTIFF, then the t_imp_dateien row,
            // because the analysis reads the file through that row.
            string ordner = Arbeitsordner(pg);
            GeoTiffSchreiben(pg, Path.Combine(ordner, "hoehe.tif"), raster);
            // rasterodervektor 'r' marks a raster file; pfad and ausgabepfad both point to the
            // working folder.
            pg.Sql($"INSERT INTO vv_daten.t_imp_dateien (id_guid, name, pfad, dateiname, rasterodervektor, ausgabepfad) VALUES ('{Id}', 'Höhe', '{ordner}', 'hoehe.tif', 'r', '{ordner}')");
            // Asserted here, so every caller can rely on a completed raster first analysis.
            Assert.True(Erstanalyse(ordner));
            return ordner;
        }

        /// <summary>Shapedatei mit zwei Gebieten (Nord, Sued; auf Wunsch dazwischen ein Feature "Leer" ohne Geometrie) als Importdatei,
        /// Vektor-Erstanalyse</summary>
        private static string GebieteErstanalysieren(PgDatenbank pg, bool featureOhneGeometrie = false)
        {
            string ordner = Arbeitsordner(pg);
            // Each tuple holds name, number and one closed ring (first point repeated as last).
            // Nord is 100 x 100 m = 10000 m², Sued is 200 x 100 m = 20000 m²; the tests use these
            // areas to tell the features apart.
            var gebiete = new List<Tuple<string, int, double[][]>>
            {
                Tuple.Create("Nord", 1, new[] { new[] { 500000.0, 5600000 }, new[] { 500000.0, 5600100 }, new[] { 500100.0, 5600100 }, new[] { 500100.0, 5600000 }, new[] { 500000.0, 5600000 } }),
                Tuple.Create("Sued", 2, new[] { new[] { 500000.0, 5599800 }, new[] { 500000.0, 5599900 }, new[] { 500200.0, 5599900 }, new[] { 500200.0, 5599800 }, new[] { 500000.0, 5599800 } })
            };
            // Inserted at index 1 so the file order becomes Nord, Leer, Sued with FIDs 0, 1, 2,
            // and Sued keeps FID 2 instead of 1.
            if (featureOhneGeometrie) gebiete.Insert(1, Tuple.Create("Leer", 3, (double[][])null));
            ShapeDatei.Schreiben(Path.Combine(ordner, "gebiete"), gebiete);
            // rasterodervektor 'v' selects the vector path of the first analysis.
            pg.Sql($"INSERT INTO vv_daten.t_imp_dateien (id_guid, name, pfad, dateiname, rasterodervektor, ausgabepfad) VALUES ('{Id}', 'Gebiete', '{ordner}', 'gebiete.shp', 'v', '{ordner}')");

            // Die Erstanalyse von Vektordateien liest und schreibt alles, meldet aber (wie im Original) kein Erfolg zurück.
            Erstanalyse(ordner, "v");
            // Callers check the written rows in vv_daten.tt_vektor_geom and the tags instead of a
            // return value.
            return ordner;
        }

        /// <summary>Importpaket ip-1 (Vorgabe: Zellen 0..2 rechts, 1..2 hoch, nach EPSG:sridZiel) von hoehe.tif, Raster-Subset wie syneVo
        /// ("MoRE: VV: Raster: Erzeuge Subsets ..."); gibt das entstandene Datenpaket zurück</summary>
        private static string HoeheSubsetErzeugen(PgDatenbank pg, out string ordner, int sridZiel = 25833, string raster = null, string indizes = "0, 2, 1, 2")
        {
            // Runs the raster first analysis first; the import package below points to its
            // dimensions X and Y.
            ordner = HoeheErstanalysieren(pg, raster);
            // Sets the source SRID to 25832 and adds a geo range 499990..500310 x
            // 5599790..5600010, which encloses the 3 x 2 raster (500000..500300 x
            // 5599800..5600000) with a 10 m margin. The variable range maps Band 1. indizes fills
            // von_rechts, bis_rechts, von_hoch and bis_hoch in that order; with the default "0, 2,
            // 1, 2" the subset keeps the top-left cells with values 1 and 2.
            pg.Sql($@"UPDATE vv_daten.t_imp_dateien SET srid = 25832;
INSERT INTO vv_daten.t_geobereiche VALUES ('geo-1', 'Testgebiet', 'tg', 499990, 500310, 5599790, 5600010);
INSERT INTO vv_daten.t_variablenbereiche VALUES ('vb-1', 'Höhe', 'hoehe', '');
INSERT INTO vv_daten.t_variablenbereiche_variablen (id_guid, id_upper, name, bezeichner, einheit_original, einheit_neu) VALUES ('var-1', 'vb-1', 'Band 1', 'Höhe', 'm', 'm');
INSERT INTO vv_daten.t_importpakete (id_guid, id_upper, bezeichner, id_guid_geobereich, raumbereich, srid_ziel, rechtsachsename, hochachsename,
  von_rechts_index, bis_rechts_index, von_hoch_index, bis_hoch_index, raum_resampling_methode, id_guid_variablenbereich)
  VALUES ('ip-1', '{Id}', 'Hoehe Testgebiet', 'geo-1', 'gesamt', {sridZiel}, 'X', 'Y', {indizes}, 'NearestNeighbour', 'vb-1')");
            // Instanziiere comes first, then ErzeugeSubsets on the import package ip-1, then
            // Beenden_MitMeldung_Logdatei; the subset result is asserted true.
            Assert.True(Vorverarbeiten(ordner, "r", vorverarbeitung =>
            {
                vorverarbeitung.Instanziiere(Id, "ImportdateiErzeugeSubsets_Raster");
                bool erg = vorverarbeitung.ImportDateiR.ErzeugeSubsets(Id, "ip-1", "", vorverarbeitung.TiffExportPfadAufPGServer, vorverarbeitung.TiffKopienPfadLokal);
                vorverarbeitung.Beenden_MitMeldung_Logdatei(erg, "Erzeugung von Subsets", "Fehler", "Erzeugung von Subsets erfolgreich beendet");
                return erg;
            }));
            // The new data package is found through t_datenpakete_abfolge by the import package id
            // ip-1; with one band exactly one row is expected.
            return Convert.ToString(pg.Wert("SELECT id_guid FROM vv_daten.t_datenpakete_abfolge WHERE id_upper = 'ip-1'"));
        }

        /// <summary>Werte des letzten Rasters eines Datenpakets (Band 1, zeilenweise)</summary>
        private static double[] Rasterwerte(PgDatenbank pg, string datenpaket)
        {
            // ST_DumpValues gives band 1 as a two-dimensional array and unnest flattens it row by
            // row, so a 2 x 1 subset gives [1, 2].
            return pg.Zeilen($"SELECT unnest(ST_DumpValues(r, 1)) FROM vv_daten.v_datenpakete_endraster WHERE id_datenpaket = '{datenpaket}'")
                     .Select(z => Convert.ToDouble(z[0])).ToArray();
        }

        /// <summary>Vektor-Datenpaket (ein Gebiet "Mitte" über beiden Zellen des Höhen-Subsets, EPSG:25832) und Verschneidung mit dem
        /// Raster-Subset wie syneVo ("MoRE: VV: Vektor/Raster: Datenpakete: Verschneidung"); gibt das Ergebnis zurück</summary>
        private static string Verschneiden(PgDatenbank pg, out string ordner)
        {
            // Reuses the subset helper with its default target SRID 25833; the raster package id
            // becomes the second input of the intersection.
            string raster = HoeheSubsetErzeugen(pg, out ordner);
            // Builds a vector data package by hand: a geometry table with one feature "Mitte"
            // (featureid 0) that spans 500000..500200 x 5599900..5600000, i.e. both subset cells,
            // plus package, format and tag rows. The tag gives NR = 3, which the formula test
            // reads as $NR$.
            pg.Sql(@"CREATE TABLE vv_daten.tt_vektor_geom_v1 (bezeichner varchar(200), featureid varchar(200), nummer varchar(200), wert double precision, geom geometry, id_guid varchar(60));
INSERT INTO vv_daten.tt_vektor_geom_v1 VALUES ('Mitte', '0', '3', NULL, ST_GeomFromText('MULTIPOLYGON(((500000 5599900,500200 5599900,500200 5600000,500000 5600000,500000 5599900)))', 25832), 'f-0');
INSERT INTO vv_daten.t_datenpakete (id_guid, name, rasterodervektor) VALUES ('dp-v', 'Gebiete', 'v');
INSERT INTO vv_daten.t_datenpakete_formate (id_guid, id_upper, index, format, tabelle) VALUES ('v1', 'dp-v', 0, 'pg_geomTabelle', 'vv_daten.tt_vektor_geom_v1');
INSERT INTO vv_daten.t_datenpakete_tags (id_guid, id_upper, objekttyp, ebene, p1name, p1wert, p2name, p2wert) VALUES ('a-0', 'dp-v', 7, 4, 'NR', '3', 'feldname_feature_id', '0')");
            // The intersection gets the vector package first and the raster package second; its
            // message list comes from the protocol of ImportDateiR and is replaced by the out
            // argument.
            Assert.True(Vorverarbeiten(ordner, "r", vorverarbeitung =>
            {
                vorverarbeitung.Instanziiere("VorvRasterverschneidungProt");
                var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;
                bool erg = vorverarbeitung.Vektor_Raster_Verschneidung("Verschneidungspolygone", new List<string> { "dp-v", raster }, meldungen, out meldungen);
                // The last message text serves as both error and success text of the log call.
                vorverarbeitung.Beenden_MitMeldung_Logdatei(erg, "Verschneidung", meldungen.Last().Meldung_Text, meldungen.Last().Meldung_Text);
                return erg;
            }));
            // Returns the single result row id; the tests read the statistics and formula values
            // under it.
            return Convert.ToString(pg.Wert("SELECT id_guid FROM vv_daten.t_verschneiderg"));
        }

        /// <summary>
        /// After a first analysis of the 3 x 2 GeoTIFF, the level-2 tags under the file must
        /// include the dimensions X and Y and Band 1. X needs Arraygröße 3 and Startwert 500000
        /// (the left edge), three channels for its three columns, and the stored WKT must mention
        /// 25832.
        /// </summary>
        [Fact]
        public void GeoTiffErstanalyseSchreibtBaenderUndStatistik()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = HoeheErstanalysieren(pg);

                // Dimensionen X und Y (mit Arraygröße und Startwert) und das Band stehen unter der Datei
                var tags = pg.Zeilen($"SELECT p1name FROM vv_daten.t_datenpakete_tags WHERE id_upper = '{Id}' AND ebene = 2")
                             .Select(z => Convert.ToString(z[0])).ToList();
                Assert.Contains("X", tags);
                Assert.Contains("Y", tags);
                Assert.Contains("Band 1", tags);
                // Joins each dimension tag d (child of the file) with its own child tags k, so the
                // query reads a property of X rather than any tag of that name.
                Assert.Equal("3", pg.Wert($@"SELECT k.p1wert FROM vv_daten.t_datenpakete_tags k JOIN vv_daten.t_datenpakete_tags d ON k.id_upper = d.id_guid
                                             WHERE d.id_upper = '{Id}' AND d.p1name = 'X' AND k.p1name = 'Arraygröße'"));
                Assert.Equal("500000", pg.Wert($@"SELECT k.p1wert FROM vv_daten.t_datenpakete_tags k JOIN vv_daten.t_datenpakete_tags d ON k.id_upper = d.id_guid
                                             WHERE d.id_upper = '{Id}' AND d.p1name = 'X' AND k.p1name = 'Startwert'"));
                // Kanäle der X-Dimension (Rechtswerte der Spalten) und das Koordinatensystem der Datei
                Assert.Equal(3L, pg.Wert("SELECT count(*) FROM vv_daten.t_kanaele k JOIN vv_daten.t_datenpakete_tags d ON k.id_upper = d.id_guid WHERE d.p1name = 'X'"));
                Assert.Contains("25832", Convert.ToString(pg.Wert($"SELECT quell_spatialref_wkt FROM vv_daten.t_imp_dateien WHERE id_guid = '{Id}'")));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// A raster with two bands must produce a Mittelwert tag under each band, which shows that
        /// the analysis walks every band and not only the first.
        /// </summary>
        [Fact]
        public void GeoTiffMitZweiBaendernSchreibtBeideBaender()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                // Band 1 mit den Werten 1..6, Band 2 überall 10
                string ordner = HoeheErstanalysieren(pg, @"ST_AddBand(ST_SetValues(ST_AddBand(ST_MakeEmptyRaster(3, 2, 500000, 5600000, 100, -100, 0, 0, 25832), '32BF'::text, 1, -9999),
       1, 1, 1, ARRAY[[1,2,3],[4,5,6]]::double precision[][]), '32BF'::text, 10, -9999)");

                // ORDER BY d.p1name makes the comparison with the fixed array independent of
                // insert order.
                var mittelwerte = pg.Zeilen($@"SELECT d.p1name, k.p1wert FROM vv_daten.t_datenpakete_tags k JOIN vv_daten.t_datenpakete_tags d ON k.id_upper = d.id_guid
                                              WHERE d.id_upper = '{Id}' AND k.p1name = 'Mittelwert' ORDER BY d.p1name");
                Assert.Equal(new[] { "Band 1", "Band 2" }, mittelwerte.Select(z => Convert.ToString(z[0])).ToArray());
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// Runs the analysis with the de-DE culture, whose decimal separator is a comma; a
        /// non-integer column coordinate must still be stored as the right number.
        /// </summary>
        [Fact]
        public void GeoTiffErstanalyseMitDezimalkommaSchreibtDieKanaele()
        {
            // The culture of the current thread is saved and restored in finally so later tests on
            // this thread keep their culture.
            var kultur = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
                {
                    // Ursprung bei Rechtswert 500000,5: die Rechtswerte der Spalten haben eine Nachkommastelle
                    string ordner = HoeheErstanalysieren(pg, @"ST_SetValues(ST_AddBand(ST_MakeEmptyRaster(3, 2, 500000.5, 5600000, 100, -100, 0, 0, 25832), '32BF'::text, 1, -9999),
       1, 1, 1, ARRAY[[1,2,3],[4,5,6]]::double precision[][])");

                    // Channels ordered by index; origin 500000.5 plus 0, 100 and 200 m gives
                    // 500000.5, 500100.5 and 500200.5.
                    var rechtswerte = pg.Zeilen("SELECT k.wert FROM vv_daten.t_kanaele k JOIN vv_daten.t_datenpakete_tags d ON k.id_upper = d.id_guid WHERE d.p1name = 'X' ORDER BY k.index")
                                        .Select(z => Convert.ToDouble(z[0])).ToArray();
                    Assert.Equal(new[] { 500000.5, 500100.5, 500200.5 }, rechtswerte);
                    Directory.Delete(ordner, true);
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = kultur;
            }
        }

        /// <summary>
        /// Deleting the whole substructure of the raster file must remove all tags and channels,
        /// after which the first analysis has to succeed again on the same file and row.
        /// </summary>
        [Fact]
        public void ZuruecksetzenLoeschtGesamteUnterstrukturDerRasterdatei()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = HoeheErstanalysieren(pg);

                // wie syneVo ("MoRE: VV: Raster: Zurücksetzen Importdatei: Gesamte Unterstruktur löschen")
                Assert.True(Vorverarbeiten(ordner, "r", vorverarbeitung =>
                {
                    // The second argument names the protocol; the same name shows up as the log
                    // file name in other tests.
                    vorverarbeitung.Instanziiere(Id, "VorvLoeschProt");
                    var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;
                    // "gesamt" deletes the whole substructure; _rasterodervektor is passed through
                    // from the instance as set up by Instanziiere.
                    bool erg = vorverarbeitung.ImportDateiR.UDVUnterstruktur.Löschen(Id, vorverarbeitung._rasterodervektor, "gesamt", meldungen, out meldungen);
                    vorverarbeitung.Beenden_MitMeldung_Logdatei(erg, "Löschen der Unterstruktur", meldungen.Last().Meldung_Text, meldungen.Last().Meldung_Text);
                    return erg;
                }));

                // Counts over the whole tables, not only under Id, so no tag or channel may be
                // left anywhere.
                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM vv_daten.t_datenpakete_tags"));
                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM vv_daten.t_kanaele"));
                // die Erstanalyse lässt sich wieder ausführen
                Assert.True(Erstanalyse(ordner));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// A NetCDF file with variable nitrat (unit mg/l) on a 3 x 2 grid, first column centre
        /// 500050 and step 100, must produce the dimensions x and y, the variable, the global
        /// attribute title and the units tag.
        /// </summary>
        [Fact]
        public void NetCdfErstanalyseSchreibtDimensionenVariablenUndKanaele()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = Arbeitsordner(pg);
                // The arguments after name and unit are first x, first y, step x, step y, columns
                // and rows, then six values row by row.
                NetCdfDatei.Schreiben(Path.Combine(ordner, "nitrat.nc"), "nitrat", "mg/l", 500050, 5599950, 100, -100, 3, 2,
                                      new double[] { 1, 2, 3, 4, 5, 6 });
                pg.Sql($"INSERT INTO vv_daten.t_imp_dateien (id_guid, name, pfad, dateiname, rasterodervektor, ausgabepfad) VALUES ('{Id}', 'Nitrat', '{ordner}', 'nitrat.nc', 'r', '{ordner}')");

                Assert.True(Erstanalyse(ordner));

                var ebene2 = pg.Zeilen($"SELECT p1name FROM vv_daten.t_datenpakete_tags WHERE id_upper = '{Id}' AND ebene = 2")
                               .Select(z => Convert.ToString(z[0])).ToList();
                Assert.Contains("x", ebene2);
                Assert.Contains("y", ebene2);
                Assert.Contains("nitrat", ebene2);
                Assert.Contains("title", ebene2);
                Assert.Equal("mg/l", pg.Wert($@"SELECT k.p1wert FROM vv_daten.t_datenpakete_tags k JOIN vv_daten.t_datenpakete_tags d ON k.id_upper = d.id_guid
                                             WHERE d.id_upper = '{Id}' AND d.p1name = 'nitrat' AND k.p1name = 'units'"));
                // Channels of x ordered by index: 500050, 500150 and 500250, the first value plus
                // 0, 1 and 2 steps of 100.
                var rechtswerte = pg.Zeilen("SELECT k.wert FROM vv_daten.t_kanaele k JOIN vv_daten.t_datenpakete_tags d ON k.id_upper = d.id_guid WHERE d.p1name = 'x' ORDER BY k.index")
                                    .Select(z => Convert.ToDouble(z[0])).ToArray();
                Assert.Equal(new double[] { 500050, 500150, 500250 }, rechtswerte);
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// Same NetCDF grid, but the x coordinate variable is stored as 64-bit integers; the
        /// channels must still come out as 500050, 500150 and 500250.
        /// </summary>
        [Fact]
        public void NetCdfErstanalyseLiestKoordinatenvariablenVomTypInt64()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = Arbeitsordner(pg);
                // die Rechtswerte der Spalten als ganze Zahlen (int64)
                NetCdfDatei.Schreiben(Path.Combine(ordner, "nitrat.nc"), "nitrat", "mg/l", 500050, 5599950, 100, -100, 3, 2,
                                      new double[] { 1, 2, 3, 4, 5, 6 }, rechtswerteInt64: true);
                pg.Sql($"INSERT INTO vv_daten.t_imp_dateien (id_guid, name, pfad, dateiname, rasterodervektor, ausgabepfad) VALUES ('{Id}', 'Nitrat', '{ordner}', 'nitrat.nc', 'r', '{ordner}')");

                Assert.True(Erstanalyse(ordner));

                var rechtswerte = pg.Zeilen("SELECT k.wert FROM vv_daten.t_kanaele k JOIN vv_daten.t_datenpakete_tags d ON k.id_upper = d.id_guid WHERE d.p1name = 'x' ORDER BY k.index")
                                    .Select(z => Convert.ToDouble(z[0])).ToArray();
                Assert.Equal(new double[] { 500050, 500150, 500250 }, rechtswerte);
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// The vector first analysis must write both polygons as MULTIPOLYGON with the file's SRID
        /// and the NAME attribute of each feature as tags.
        /// </summary>
        [Fact]
        public void ShapedateiErstanalyseSchreibtGeometrienNachPostGIS()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = GebieteErstanalysieren(pg);

                // Ordered by area so Nord (10000) comes before Sued (20000); the third asserted
                // value is checked only on the first row.
                var flaechen = pg.Zeilen("SELECT featureid, ST_Area(geom), GeometryType(geom) FROM vv_daten.tt_vektor_geom ORDER BY ST_Area(geom)");
                Assert.Equal(2, flaechen.Count);
                Assert.Equal(10000.0, Convert.ToDouble(flaechen[0][1]), 3);
                Assert.Equal(20000.0, Convert.ToDouble(flaechen[1][1]), 3);
                Assert.Equal("MULTIPOLYGON", flaechen[0][2]);
                // das Koordinatensystem der Datei (ETRS89/UTM 32N), nicht das geografische, auf dem es beruht
                Assert.Equal(25832, pg.Wert("SELECT DISTINCT ST_SRID(geom) FROM vv_daten.tt_vektor_geom"));
                // The SRID is also stored on the import file row, not only on the geometries.
                Assert.Equal(25832, pg.Wert($"SELECT srid FROM vv_daten.t_imp_dateien WHERE id_guid = '{Id}'"));
                // die Sachdaten der Features (Feld NAME) stehen als Tags
                var namen = pg.Zeilen("SELECT DISTINCT p1wert FROM vv_daten.t_datenpakete_tags WHERE p1name = 'NAME' AND p1wert <> '' ORDER BY p1wert").Select(z => Convert.ToString(z[0])).ToArray();
                Assert.Equal(new[] { "Nord", "Sued" }, namen);
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// A feature without geometry must be skipped without shifting the others: Nord keeps
        /// featureid 0, Sued keeps 2, and only two rows exist.
        /// </summary>
        [Fact]
        public void ShapedateiMitFeatureOhneGeometrieSchreibtDieUebrigenGeometrienZuIhrenFeatures()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                // Nord (FID 0), Leer ohne Geometrie (FID 1), Sued (FID 2)
                string ordner = GebieteErstanalysieren(pg, featureOhneGeometrie: true);

                var flaechen = pg.Zeilen("SELECT featureid, ST_Area(geom) FROM vv_daten.tt_vektor_geom ORDER BY featureid");
                Assert.Equal(2, flaechen.Count);
                // Each row is compared as a whole: featureid as text plus area as double.
                Assert.Equal(new object[] { "0", 10000.0 }, flaechen[0]);
                Assert.Equal(new object[] { "2", 20000.0 }, flaechen[1]);
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// The import row names fehlt.tif, which was never written, so the analysis must return
        /// false and leave no tags.
        /// </summary>
        [Fact]
        public void FehlendeImportdateiWirdGemeldet()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = Arbeitsordner(pg);
                pg.Sql($"INSERT INTO vv_daten.t_imp_dateien (id_guid, name, pfad, dateiname, rasterodervektor, ausgabepfad) VALUES ('{Id}', 'Höhe', '{ordner}', 'fehlt.tif', 'r', '{ordner}')");

                Assert.False(Erstanalyse(ordner));
                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM vv_daten.t_datenpakete_tags"));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// A text file with the .shp extension cannot be opened by OGR; the vector analysis must
        /// then return false and write no tags.
        /// </summary>
        [Fact]
        public void UnlesbareShapedateiWirdAbgelehnt()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = Arbeitsordner(pg);
                // eine Datei mit der Endung .shp, die OGR nicht öffnen kann
                File.WriteAllText(Path.Combine(ordner, "gebiete.shp"), "keine Shapedatei");
                pg.Sql($"INSERT INTO vv_daten.t_imp_dateien (id_guid, name, pfad, dateiname, rasterodervektor, ausgabepfad) VALUES ('{Id}', 'Gebiete', '{ordner}', 'gebiete.shp', 'v', '{ordner}')");

                // Unlike GebieteErstanalysieren this result is asserted, because the failing case
                // is expected to return false.
                Assert.False(Erstanalyse(ordner, "v"));
                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM vv_daten.t_datenpakete_tags"));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// A text file with the .tif extension cannot be opened by GDAL; the raster analysis must
        /// return false and write no tags.
        /// </summary>
        [Fact]
        public void UnlesbareGeoTiffDateiWirdAbgelehnt()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = Arbeitsordner(pg);
                // eine Datei mit der Endung .tif, die GDAL nicht öffnen kann
                File.WriteAllText(Path.Combine(ordner, "hoehe.tif"), "keine GeoTIFF-Datei");
                pg.Sql($"INSERT INTO vv_daten.t_imp_dateien (id_guid, name, pfad, dateiname, rasterodervektor, ausgabepfad) VALUES ('{Id}', 'Höhe', '{ordner}', 'hoehe.tif', 'r', '{ordner}')");

                Assert.False(Erstanalyse(ordner));
                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM vv_daten.t_datenpakete_tags"));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// Naming the dimension channels after a first analysis must succeed and log that two
        /// dimensions (X and Y) were analysed.
        /// </summary>
        [Fact]
        public void KanalbezeichnungLiestDieDimensionenDerRasterdatei()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = HoeheErstanalysieren(pg);

                // wie syneVo ("MoRE: VV: Raster: Kanalbezeichnung")
                Assert.True(Vorverarbeiten(ordner, "r", vorverarbeitung =>
                {
                    // The log file checked below is named after this protocol name with .txt in
                    // the working folder.
                    vorverarbeitung.Instanziiere(Id, "VorvProt_via_Program_MoRE");
                    return vorverarbeitung.ImportDateiR.DimensionskanäleBezeichnen();
                }));

                Assert.Contains("Für 2 Dimensionen wurden die Kanäle analysiert", File.ReadAllText(Path.Combine(ordner, "VorvProt_via_Program_MoRE.txt")));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// Replaces the geometry of feature 1 (Sued) with a bow-tie ring whose edges cross.
        /// Validation must then repair the one invalid feature, leave no invalid geometry and
        /// record the reason Self-intersection in a tag.
        /// </summary>
        [Fact]
        public void VektorgeometrienValidierenHeiltUngueltigeGeometrie()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = GebieteErstanalysieren(pg);
                // ST_SRID(geom) keeps the stored SRID, so only the shape changes.
                pg.Sql("UPDATE vv_daten.tt_vektor_geom SET geom = ST_GeomFromText('MULTIPOLYGON(((500000 5599800,500200 5599900,500200 5599800,500000 5599900,500000 5599800)))', ST_SRID(geom)) WHERE featureid = '1'");
                // The layer is the tag of object type 4 under the file; its id_guid is what the
                // validation takes.
                string layer = Convert.ToString(pg.Wert($"SELECT id_guid FROM vv_daten.t_datenpakete_tags WHERE id_upper = '{Id}' AND objekttyp = 4"));

                // wie syneVo ("MoRE: VV: Vektorgeometrien validieren")
                string meldung = null;
                Assert.True(Vorverarbeiten(ordner, "v", vorverarbeitung =>
                {
                    vorverarbeitung.Instanziiere("", "GeometrieValidierungen");
                    bool erg = vorverarbeitung.Vektor_DatenValidieren(layer, out meldung);
                    vorverarbeitung.Beenden_MitMeldung(erg, "\nValidierung nicht erfolgreich!!\r\n" + meldung, "\nValidierung erfolgreich!!\r\n" + meldung);
                    return erg;
                }));

                Assert.StartsWith("1 von 1 ungültigen Features wurden erfolgreich validiert", meldung);
                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM vv_daten.tt_vektor_geom WHERE NOT ST_IsValid(geom)"));
                // split_part cuts the stored text at the first '[', which keeps only the reason
                // and drops the location that follows it.
                Assert.Equal("Self-intersection", pg.Wert("SELECT split_part(p2wert, '[', 1) FROM vv_daten.t_datenpakete_tags WHERE p1name = 'Geometrie-Validierung'"));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// The default subset is reprojected to 25833; it must be stored as a package named like
        /// the import package, hold the values 1 and 2, and carry SRID 25833.
        /// </summary>
        [Fact]
        public void RasterSubsetWirdAlsDatenpaketMitRasterAbgelegt()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string datenpaket = HoeheSubsetErzeugen(pg, out string ordner);

                Assert.Equal("Hoehe Testgebiet", pg.Wert($"SELECT name FROM vv_daten.t_datenpakete WHERE id_guid = '{datenpaket}'"));
                Assert.Equal(new double[] { 1, 2 }, Rasterwerte(pg, datenpaket));
                Assert.Equal(25833, pg.Wert($"SELECT ST_SRID(r) FROM vv_daten.v_datenpakete_endraster WHERE id_datenpaket = '{datenpaket}'"));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// With axis names R and H against dimensions X and Y the resolution cannot be read;
        /// ErzeugeSubsets must return false and the log must hold the message.
        /// </summary>
        [Fact]
        public void RasterSubsetMitUnbekannterAchseProtokolliertJedeMeldungEinmal()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = HoeheErstanalysieren(pg);
                // die Achsen der Datei heißen X und Y: die Auflösung des Importpakets lässt sich nicht lesen
                pg.Sql($"INSERT INTO vv_daten.t_importpakete (id_guid, id_upper, bezeichner, rechtsachsename, hochachsename) VALUES ('ip-1', '{Id}', 'Hoehe', 'R', 'H')");

                Assert.False(Vorverarbeiten(ordner, "r", vorverarbeitung =>
                {
                    vorverarbeitung.Instanziiere(Id, "ImportdateiErzeugeSubsets_Raster");
                    return vorverarbeitung.ImportDateiR.ErzeugeSubsets(Id, "ip-1", "", vorverarbeitung.TiffExportPfadAufPGServer, vorverarbeitung.TiffKopienPfadLokal);
                }));

                string protokoll = File.ReadAllText(Path.Combine(ordner, "ImportdateiErzeugeSubsets_Raster.txt"));
                Assert.Contains("Auflösung Rechts- und/oder Hochachse konnte nicht gelesen werden", protokoll);
                // Splitting on the section title yields two parts exactly when the title occurs
                // once, so the section must not be logged twice.
                Assert.Equal(2, protokoll.Split(new[] { "Script Importpaketdetails" }, StringSplitOptions.None).Length);
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// With the target SRID equal to the source SRID (25832) the subset keeps its cells
        /// unchanged: values 1 and 2, top-left 500000/5600000, cell size 100 x -100.
        /// </summary>
        [Fact]
        public void RasterSubsetOhneProjektionswechselBehaeltDieZellwerte()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string datenpaket = HoeheSubsetErzeugen(pg, out string ordner, 25832);

                // die Zellen 0..1 der oberen Zeile von hoehe.tif, an ihrer Lage im Quellsystem
                Assert.Equal(new double[] { 1, 2 }, Rasterwerte(pg, datenpaket));
                // One row compared as a whole; the doubles must match exactly because no
                // reprojection takes place.
                Assert.Equal(new object[] { 500000.0, 5600000.0, 100.0, -100.0, 25832 }, pg.Zeilen($"SELECT ST_UpperLeftX(r), ST_UpperLeftY(r), ST_ScaleX(r), ST_ScaleY(r), ST_SRID(r) FROM vv_daten.v_datenpakete_endraster WHERE id_datenpaket = '{datenpaket}'")[0]);
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// A target SRID missing from spatial_ref_sys must make ErzeugeSubsets return false and
        /// leave no row in t_datenpakete_abfolge.
        /// </summary>
        [Fact]
        public void RasterSubsetMitUnbekanntemZielsystemWirdAlsFehlerGemeldet()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                // Zielsystem 25823 (verdrehtes 25832) steht nicht in spatial_ref_sys: der Projektionswechsel schreibt keine Datei
                string ordner = HoeheErstanalysieren(pg);
                // Same setup as in HoeheSubsetErzeugen except the target SRID, which is set inline
                // because the helper asserts success.
                pg.Sql($@"UPDATE vv_daten.t_imp_dateien SET srid = 25832;
INSERT INTO vv_daten.t_geobereiche VALUES ('geo-1', 'Testgebiet', 'tg', 499990, 500310, 5599790, 5600010);
INSERT INTO vv_daten.t_variablenbereiche VALUES ('vb-1', 'Höhe', 'hoehe', '');
INSERT INTO vv_daten.t_variablenbereiche_variablen (id_guid, id_upper, name, bezeichner, einheit_original, einheit_neu) VALUES ('var-1', 'vb-1', 'Band 1', 'Höhe', 'm', 'm');
INSERT INTO vv_daten.t_importpakete (id_guid, id_upper, bezeichner, id_guid_geobereich, raumbereich, srid_ziel, rechtsachsename, hochachsename,
  von_rechts_index, bis_rechts_index, von_hoch_index, bis_hoch_index, raum_resampling_methode, id_guid_variablenbereich)
  VALUES ('ip-1', '{Id}', 'Hoehe Testgebiet', 'geo-1', 'gesamt', 25823, 'X', 'Y', 0, 2, 1, 2, 'NearestNeighbour', 'vb-1')");

                Assert.False(Vorverarbeiten(ordner, "r", vorverarbeitung =>
                {
                    vorverarbeitung.Instanziiere(Id, "ImportdateiErzeugeSubsets_Raster");
                    return vorverarbeitung.ImportDateiR.ErzeugeSubsets(Id, "ip-1", "", vorverarbeitung.TiffExportPfadAufPGServer, vorverarbeitung.TiffKopienPfadLokal);
                }));
                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM vv_daten.t_datenpakete_abfolge WHERE id_upper = 'ip-1'"));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// Two bands in one variable range must produce one data package per band. Band 1 keeps 1
        /// and 2, band 2 keeps 10 and 10.
        /// </summary>
        [Fact]
        public void RasterSubsetZweierBaenderLegtJedesBandMitSeinenWertenAb()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                // Band 1 mit den Werten 1..6, Band 2 überall 10; der Variablenbereich enthält beide Bänder
                string ordner = HoeheErstanalysieren(pg, @"ST_AddBand(ST_SetValues(ST_AddBand(ST_MakeEmptyRaster(3, 2, 500000, 5600000, 100, -100, 0, 0, 25832), '32BF'::text, 1, -9999),
       1, 1, 1, ARRAY[[1,2,3],[4,5,6]]::double precision[][]), '32BF'::text, 10, -9999)");
                pg.Sql($@"UPDATE vv_daten.t_imp_dateien SET srid = 25832;
INSERT INTO vv_daten.t_geobereiche VALUES ('geo-1', 'Testgebiet', 'tg', 499990, 500310, 5599790, 5600010);
INSERT INTO vv_daten.t_variablenbereiche VALUES ('vb-1', 'Höhe', 'hoehe', '');
INSERT INTO vv_daten.t_variablenbereiche_variablen (id_guid, id_upper, name, bezeichner, einheit_original, einheit_neu) VALUES ('var-1', 'vb-1', 'Band 1', 'Höhe', 'm', 'm'), ('var-2', 'vb-1', 'Band 2', 'Höhe 2', 'm', 'm');
INSERT INTO vv_daten.t_importpakete (id_guid, id_upper, bezeichner, id_guid_geobereich, raumbereich, srid_ziel, rechtsachsename, hochachsename,
  von_rechts_index, bis_rechts_index, von_hoch_index, bis_hoch_index, raum_resampling_methode, id_guid_variablenbereich)
  VALUES ('ip-1', '{Id}', 'Hoehe Testgebiet', 'geo-1', 'gesamt', 25832, 'X', 'Y', 0, 2, 1, 2, 'NearestNeighbour', 'vb-1')");

                Assert.True(Vorverarbeiten(ordner, "r", vorverarbeitung =>
                {
                    vorverarbeitung.Instanziiere(Id, "ImportdateiErzeugeSubsets_Raster");
                    return vorverarbeitung.ImportDateiR.ErzeugeSubsets(Id, "ip-1", "", vorverarbeitung.TiffExportPfadAufPGServer, vorverarbeitung.TiffKopienPfadLokal);
                }));
                // Each package's values are joined into a string and the strings are sorted, so
                // the check does not depend on the row order of the query.
                var werte = pg.Zeilen("SELECT id_guid FROM vv_daten.t_datenpakete_abfolge WHERE id_upper = 'ip-1'")
                              .Select(z => string.Join(" ", Rasterwerte(pg, Convert.ToString(z[0])))).OrderBy(w => w).ToArray();
                Assert.Equal(new[] { "1 2", "10 10" }, werte);
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// Each band must be computed with the formula of its own variable: band 1 gives 1*2 and
        /// 2*2, i.e. "2 4"; band 2 gives 10+1, i.e. "11 11".
        /// </summary>
        [Fact]
        public void RasterSubsetZweierBaenderRechnetJedesBandMitDerFormelSeinerVariable()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                // Band 1 mit den Werten 1..6 und der Formel WERT*2, Band 2 überall 10 und der Formel WERT+1
                string ordner = HoeheErstanalysieren(pg, @"ST_AddBand(ST_SetValues(ST_AddBand(ST_MakeEmptyRaster(3, 2, 500000, 5600000, 100, -100, 0, 0, 25832), '32BF'::text, 1, -9999),
       1, 1, 1, ARRAY[[1,2,3],[4,5,6]]::double precision[][]), '32BF'::text, 10, -9999)");
                pg.Sql($@"UPDATE vv_daten.t_imp_dateien SET srid = 25832;
INSERT INTO vv_daten.t_geobereiche VALUES ('geo-1', 'Testgebiet', 'tg', 499990, 500310, 5599790, 5600010);
INSERT INTO vv_daten.t_variablenbereiche VALUES ('vb-1', 'Höhe', 'hoehe', '');
INSERT INTO vv_daten.t_variablenbereiche_variablen (id_guid, id_upper, name, bezeichner, formel, einheit_original, einheit_neu) VALUES ('var-1', 'vb-1', 'Band 1', 'Höhe', 'WERT*2', 'm', 'm'), ('var-2', 'vb-1', 'Band 2', 'Höhe 2', 'WERT+1', 'm', 'm');
INSERT INTO vv_daten.t_importpakete (id_guid, id_upper, bezeichner, id_guid_geobereich, raumbereich, srid_ziel, rechtsachsename, hochachsename,
  von_rechts_index, bis_rechts_index, von_hoch_index, bis_hoch_index, raum_resampling_methode, id_guid_variablenbereich)
  VALUES ('ip-1', '{Id}', 'Hoehe Testgebiet', 'geo-1', 'gesamt', 25832, 'X', 'Y', 0, 2, 1, 2, 'NearestNeighbour', 'vb-1')");

                Assert.True(Vorverarbeiten(ordner, "r", vorverarbeitung =>
                {
                    vorverarbeitung.Instanziiere(Id, "ImportdateiErzeugeSubsets_Raster");
                    return vorverarbeitung.ImportDateiR.ErzeugeSubsets(Id, "ip-1", "", vorverarbeitung.TiffExportPfadAufPGServer, vorverarbeitung.TiffKopienPfadLokal);
                }));
                var werte = pg.Zeilen("SELECT id_guid FROM vv_daten.t_datenpakete_abfolge WHERE id_upper = 'ip-1'")
                              .Select(z => string.Join(" ", Rasterwerte(pg, Convert.ToString(z[0])))).OrderBy(w => w).ToArray();
                Assert.Equal(new[] { "11 11", "2 4" }, werte);
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// A 200 x 150 raster whose cell value encodes its position, row * 1000 + column (both
        /// counted from 0), checks that a subset read across several strips keeps every value at
        /// its place.
        /// </summary>
        [Fact]
        public void RasterSubsetAusMehrerenStreifenBehaeltDieZellwerte()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                // 200 x 150 Zellen mit Wert = Zeile * 1000 + Spalte; GDAL schreibt sie in 15 Streifen zu 10 Zeilen
                string datenpaket = HoeheSubsetErzeugen(pg, out string ordner, 25832,
                    "ST_MapAlgebra(ST_AddBand(ST_MakeEmptyRaster(200, 150, 500000, 5600000, 100, -100, 0, 0, 25832), '32BF'::text, 0, -9999), 1, '32BF', '([rast.y] - 1) * 1000 + [rast.x] - 1')",
                    "10, 59, 20, 79");

                // Hochwert-Indizes 20..79 zählen von unten: Zeilen 71..129, Spalten 10..58, keine Zelle NODATA
                Assert.Equal(Enumerable.Range(71, 59).SelectMany(zeile => Enumerable.Range(10, 49).Select(spalte => zeile * 1000.0 + spalte)), Rasterwerte(pg, datenpaket));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// A vector subset filtered by the field range NAME = 'Nord' must become a data package
        /// "Gebiete Nord" whose table holds exactly one feature Nord with SRID 25832 and area
        /// 10000.
        /// </summary>
        [Fact]
        public void VektorSubsetUebernimmtDieGefiltertenFeatures()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = GebieteErstanalysieren(pg);
                // Doubled single quotes inside the verbatim SQL store the filter NAME = 'Nord'.
                // The INSERT ... SELECT takes the layer id from the tag of object type 4 under the
                // file, so the package points to the layer from the first analysis.
                pg.Sql($@"INSERT INTO vv_daten.t_feldbereiche VALUES ('fb-1', 'nur Nord', 'NAME = ''Nord''');
INSERT INTO vv_daten.t_importpakete (id_guid, id_upper, bezeichner, id_guid_layer, id_guid_feldbereich, feldname_feature_bezeichner, feldname_feature_id)
  SELECT 'ip-v', '{Id}', 'Gebiete Nord', id_guid, 'fb-1', 'NAME', 'Feature ID' FROM vv_daten.t_datenpakete_tags WHERE id_upper = '{Id}' AND objekttyp = 4");

                // wie syneVo ("MoRE: VV: Vektor: Erzeuge Subset aus geograf. Bereich und Feldbereich")
                Assert.True(Vorverarbeiten(ordner, "v", vorverarbeitung =>
                {
                    // The first VV object only connects and looks up the file and layer of the
                    // package; the subset itself runs on a second object.
                    vorverarbeitung.DatenquellenVerbinden("UBA");
                    vorverarbeitung.Mdb.Abfrage("AllgParameter", "SELECT * FROM T_Allgemeine_Parameter WHERE name LIKE 'Vorverarbeitung >%'", "Name");
                    // The lookup SQL is read from the parameter table by its full name; the keys
                    // of AbfragenDict are the query name, the Name value and the column.
                    string sql = vorverarbeitung.Mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdatenpaket > Vektor > Hole Datei-id_guid und Layername"]["Wert"];
                    // PHIdGuid in the stored SQL is replaced by the import package id; the result
                    // is keyed by id_guid_imp, hence the lookup with "ip-v".
                    vorverarbeitung.Dbpg.Abfrage("HoleDateiIdUndLayernamen", sql.Replace("PHIdGuid", "ip-v"), "id_guid_imp");
                    var paket = vorverarbeitung.Dbpg.AbfragenDict["HoleDateiIdUndLayernamen"]["ip-v"];
                    var subset = new VV(parAnwendung: "v");
                    // The second object is set up for the file found above, with its own protocol
                    // name.
                    subset.Instanziiere(paket["id_guid_datei"], "ImportdateiErzeugeSubsets_Vektor");
                    bool erg = subset.ImportDateiV.ErzeugeSubsets("Analysegebiete_1", "shape", "ip-v", paket["layername"], paket["id_guid_datei"]);
                    subset.Beenden_MitMeldung_Logdatei(erg, "Erzeugen von Subsets", "Fehler", "erfolgreich");
                    return erg;
                }));

                // The new package is found by its name and its table through the format row, as
                // the table name is not known in advance.
                string tabelle = Convert.ToString(pg.Wert("SELECT f.tabelle FROM vv_daten.t_datenpakete d JOIN vv_daten.t_datenpakete_formate f ON f.id_upper = d.id_guid WHERE d.name = 'Gebiete Nord'"));
                var features = pg.Zeilen($"SELECT bezeichner, ST_SRID(geom), ST_Area(geom) FROM {tabelle}");
                Assert.Single(features);
                Assert.Equal(new object[] { "Nord", 25832, 10000.0 }, features[0]);
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// Rescaling the 2 x 1 subset of 100 m cells to 50 x 50 m must give 4 x 2 cells, each
        /// source cell split into 2 x 2: 1 1 2 2 in both rows.
        /// </summary>
        [Fact]
        public void RescalingHalbiertDieZellgroesse()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string datenpaket = HoeheSubsetErzeugen(pg, out string ordner);

                // wie syneVo ("MoRE: VV: Raster: Datenpaket: Rescaling"), Auflösung 50 x 50 im Dialog
                Assert.True(Vorverarbeiten(ordner, "r", vorverarbeitung =>
                {
                    vorverarbeitung.Instanziiere("VorvRasterRescalingProt");
                    var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;
                    bool erg = vorverarbeitung.Raster_Rescaling("Ergebnisraster", datenpaket, meldungen, out meldungen);
                    vorverarbeitung.Beenden_MitMeldung_Logdatei(erg, "VorvRasterRescalingProt", meldungen.Last().Meldung_Text, meldungen.Last().Meldung_Text);
                    return erg;
                }, "50", "50", "Hoehe50"));

                string neu = Convert.ToString(pg.Wert("SELECT id_guid FROM vv_daten.t_datenpakete WHERE name = 'Hoehe50'"));
                Assert.Equal(new object[] { 4, 2, 50.0, -50.0 }, pg.Zeilen($"SELECT ST_Width(r), ST_Height(r), ST_ScaleX(r), ST_ScaleY(r) FROM vv_daten.v_datenpakete_endraster WHERE id_datenpaket = '{neu}'")[0]);
                Assert.Equal(new double[] { 1, 1, 2, 2, 1, 1, 2, 2 }, Rasterwerte(pg, neu));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// When the GeoTIFF target path is unusable, rescaling must return false and create no
        /// package Hoehe50.
        /// </summary>
        [Fact]
        public void RescalingMitFehlgeschlagenemTiffExportLegtKeinDatenpaketAn()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string datenpaket = HoeheSubsetErzeugen(pg, out string ordner);
                // der Ablageordner der GeoTIFFs ist eine Datei: der TIFF-Export scheitert
                File.WriteAllText(Path.Combine(ordner, "belegt"), "");
                // The parameter is changed in cvUDV.mdb after Arbeitsordner wrote it and before
                // the step reads it; LIKE with % changes every parameter of that name prefix.
                global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(ordner, "cvUDV.mdb"),
                    "UPDATE T_Allgemeine_Parameter SET Wert = '" + Path.Combine(ordner, "belegt") + "/' WHERE Name LIKE 'Vorverarbeitung > Tiff > Zielpfad Dateien %'");

                // wie syneVo ("MoRE: VV: Raster: Datenpaket: Rescaling"), Auflösung 50 x 50 im Dialog
                Assert.False(Vorverarbeiten(ordner, "r", vorverarbeitung =>
                {
                    vorverarbeitung.Instanziiere("VorvRasterRescalingProt");
                    var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;
                    bool erg = vorverarbeitung.Raster_Rescaling("Ergebnisraster", datenpaket, meldungen, out meldungen);
                    vorverarbeitung.Beenden_MitMeldung_Logdatei(erg, "VorvRasterRescalingProt", meldungen.Last().Meldung_Text, meldungen.Last().Meldung_Text);
                    return erg;
                }, "50", "50", "Hoehe50"));

                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM vv_daten.t_datenpakete WHERE name = 'Hoehe50'"));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// The one-raster calculator with formula WERT*2 must create a package named from "Doppelt"
        /// holding 2 and 4.
        /// </summary>
        [Fact]
        public void Rasterrechner1RechnetDieFormelMitWERT()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string datenpaket = HoeheSubsetErzeugen(pg, out string ordner);

                // wie syneVo ("MoRE: VV: Raster: Datenpaket: Rasterrechner1Raster"), Formel WERT*2
                Assert.True(Vorverarbeiten(ordner, "r", vorverarbeitung =>
                {
                    vorverarbeitung.Instanziiere("VorvRasterverschneidungProt");
                    var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;
                    bool erg = vorverarbeitung.Raster_Rechner_1_Raster(datenpaket, meldungen, out meldungen);
                    vorverarbeitung.Beenden_MitMeldung_Logdatei(erg, "Rasterrechner 1 Raster", meldungen.Last().Meldung_Text, meldungen.Last().Meldung_Text);
                    return erg;
                }, "WERT*2", "Doppelt"));

                // LIKE 'Doppelt%' because the stored name may carry more text after the entered
                // name.
                string neu = Convert.ToString(pg.Wert("SELECT id_guid FROM vv_daten.t_datenpakete WHERE name LIKE 'Doppelt%'"));
                Assert.Equal(new double[] { 2, 4 }, Rasterwerte(pg, neu));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// The two-raster calculator with the same package on both sides and WERT1*WERT2+1 must
        /// give 1*1+1 = 2 and 2*2+1 = 5.
        /// </summary>
        [Fact]
        public void Rasterrechner2VerknuepftZweiDatenpakete()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string datenpaket = HoeheSubsetErzeugen(pg, out string ordner);

                // wie syneVo ("MoRE: VV: Raster: Datenpaket: Rasterrechner2Raster"), das Datenpaket mit sich selbst: WERT1*WERT2+1
                Assert.True(Vorverarbeiten(ordner, "r", vorverarbeitung =>
                {
                    vorverarbeitung.Instanziiere("VorvRasterverschneidungProt");
                    var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;
                    bool erg = vorverarbeitung.Raster_Rechner_2_Raster(datenpaket, datenpaket, meldungen, out meldungen);
                    vorverarbeitung.Beenden_MitMeldung_Logdatei(erg, "Rasterrechner 2 Raster", meldungen.Last().Meldung_Text, meldungen.Last().Meldung_Text);
                    return erg;
                }, "WERT1*WERT2+1", "Quadrat"));

                string neu = Convert.ToString(pg.Wert("SELECT id_guid FROM vv_daten.t_datenpakete WHERE name LIKE 'Quadrat%'"));
                Assert.Equal(new double[] { 2, 5 }, Rasterwerte(pg, neu));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// The intersection must aggregate the two covered cells of feature Mitte: count 2, sum 1+2
        /// = 3, mean 3/2 = 1.5.
        /// </summary>
        [Fact]
        public void VerschneidungAggregiertDieRasterwerteJeFeature()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ergebnis = Verschneiden(pg, out string ordner);

                Assert.Equal(new object[] { "0", "Mitte", 2L, 3.0, 1.5 },
                             pg.Zeilen($"SELECT featureid, bezeichner, stat_count, stat_sum, stat_mean FROM vv_daten.t_verschneiderg_variablen WHERE id_upper = '{ergebnis}'")[0]);
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// The formula $NR$ * #Summe# uses the feature attribute NR (3, from the tag in
        /// Verschneiden) and the statistic Summe (3), so the stored value must be 9.
        /// </summary>
        [Fact]
        public void FormelauswertungRechnetJeFeatureMitAttributUndStatistik()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ergebnis = Verschneiden(pg, out string ordner);
                // Set on every result row; Verschneiden creates exactly one.
                pg.Sql("UPDATE vv_daten.t_verschneiderg SET formel = '$NR$ * #Summe#'");

                // wie syneVo ("MoRE: VV: Ergebnisse: Formel auswerten, Ergebnisse berechnen")
                Assert.True(Vorverarbeiten(ordner, "e", vorverarbeitung =>
                {
                    // The step runs with anwendung "e" and a new empty message list instead of a
                    // protocol list.
                    vorverarbeitung.Instanziiere(parWerkzeug: "Formelauswertung");
                    var meldungen = new List<SYVELIO.Protokollierung.Ereignis>();
                    bool erg = vorverarbeitung.Ergebnis_Formelauswertung(ergebnis, meldungen, out meldungen);
                    vorverarbeitung.Beenden_MitMeldung_Logdatei(erg, "Ergebnis_Formelauswertung", meldungen.Last().Meldung_Text, meldungen.Last().Meldung_Text);
                    return erg;
                }));

                Assert.Equal(9.0, pg.Wert($"SELECT wert FROM vv_daten.t_verschneiderg_variablen WHERE id_upper = '{ergebnis}'"));
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// Deleting the result must empty both t_verschneiderg and t_verschneiderg_variablen.
        /// </summary>
        [Fact]
        public void ErgebnisseLoeschenEntferntErgebnisUndWerte()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ergebnis = Verschneiden(pg, out string ordner);

                // wie syneVo ("MoRE: VV: Ergebnisse: Ergebnisse löschen")
                Assert.True(Vorverarbeiten(ordner, "v", vorverarbeitung =>
                {
                    vorverarbeitung.Instanziiere("VorvErgebnisLoeschProt");
                    // Unlike the other steps this one returns an object with Status and Meldungen
                    // instead of a bool with an out list.
                    var erg = vorverarbeitung.Ergebnisse_Loeschen(new List<string> { ergebnis }, vorverarbeitung.ImportDateiV.Prot.Meldungsliste);
                    vorverarbeitung.Beenden_MitMeldung_Logdatei(erg.Status, "Löschen der Ergebnisse", "", erg.Meldungen.Last().Meldung_Text);
                    return erg.Status;
                }));

                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM vv_daten.t_verschneiderg"));
                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM vv_daten.t_verschneiderg_variablen"));
                Directory.Delete(ordner, true);
            }
        }
    }
}
