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
    [Collection("MoRE")]
    public class VorverarbeitungTests
    {
        private const string Id = "imp-0001";

        /// <summary>VV sucht das GDAL-Paketverzeichnis neben seiner Assembly (im Testlauf evtl. ein Schattenverzeichnis).</summary>
        private static void GdalVerzeichnisNebenVV()
        {
            string ziel = Path.Combine(Path.GetDirectoryName(typeof(VV).Assembly.Location), "release-1911-x64-gdal-2-4-2-mapserver-7-4-0", "bin", "gdal", "csharp");
            Directory.CreateDirectory(ziel);
        }

        private static string Arbeitsordner(PgDatenbank pg)
        {
            string ordner = Path.Combine(Path.GetTempPath(), "more_vv_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            string pgHost = Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1";
            string pgPort = Environment.GetEnvironmentVariable("PGPORT") ?? "55432";
            string pgUser = Environment.GetEnvironmentVariable("PGUSER") ?? "postgres";
            string parameter = string.Join("\n", File.ReadAllLines(PgDatenbank.Pfad("014_MoREVorverarbeitung/sql/vv_parameter.sql"))
                                                   .Where(z => !z.StartsWith("--"))).Replace("AUSGABEPFAD", ordner);
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(ordner, "cvUDV.mdb"), $@"
CREATE TABLE T_Daten_Quellen (Name TEXT(255), Datenquelle TEXT(255), Anmeldename TEXT(255), Kennwort TEXT(255), Provider TEXT(255));
CREATE TABLE T_Daten_Provider (Name TEXT(255), Verbindungsstring MEMO);
CREATE TABLE T_Allgemeine_Parameter (Name TEXT(255), Wert MEMO);
INSERT INTO T_Daten_Quellen VALUES ('postgres', '{pg.Name}', '{pgUser}', '', 'Npgsql');
INSERT INTO T_Daten_Provider VALUES ('Npgsql', 'Host={pgHost};Port={pgPort};Database=^Datenquelle;Username=^Anmeldename;Pooling=false');
" + parameter);
            return ordner;
        }

        /// <summary>ein GeoTIFF 3 x 2 Pixel (EPSG:25832), von PostGIS geschrieben</summary>
        private static void GeoTiffSchreiben(PgDatenbank pg, string datei)
        {
            using (var c = new NpgsqlConnection(pg.Verbindungsstring))
            {
                c.Open();
                using (var cmd = new NpgsqlCommand(@"SET postgis.gdal_enabled_drivers = 'GTiff';
SELECT ST_AsTIFF(ST_SetValues(ST_AddBand(ST_MakeEmptyRaster(3, 2, 500000, 5600000, 100, -100, 0, 0, 25832), '32BF'::text, 1, -9999),
       1, 1, 1, ARRAY[[1,2,3],[4,5,6]]::double precision[][]))", c))
                    File.WriteAllBytes(datei, (byte[])cmd.ExecuteScalar());
            }
        }

        private static bool Erstanalyse(string ordner, string anwendung = "r")
        {
            return Vorverarbeiten(ordner, anwendung, vorverarbeitung => vorverarbeitung.Importdatei_Erstanalyse(Id));
        }

        /// <summary>ein Schritt der Vorverarbeitung im Arbeitsordner (cvUDV.mdb), Meldungsfenster werden geschlossen</summary>
        private static bool Vorverarbeiten(string ordner, string anwendung, Func<VV, bool> schritt)
        {
            string vorher = Environment.CurrentDirectory;
            bool ok = false;
            try
            {
                Environment.CurrentDirectory = ordner;
                GdalVerzeichnisNebenVV();
                Dialoge.Schliessend(() =>
                {
                    var vorverarbeitung = new VV(parAnwendung: anwendung);
                    Assert.True(vorverarbeitung.GdalStatus);
                    ok = schritt(vorverarbeitung);
                });
            }
            finally
            {
                Environment.CurrentDirectory = vorher;
            }
            return ok;
        }

        /// <summary>GeoTIFF hoehe.tif als Importdatei, Raster-Erstanalyse</summary>
        private static string HoeheErstanalysieren(PgDatenbank pg)
        {
            string ordner = Arbeitsordner(pg);
            GeoTiffSchreiben(pg, Path.Combine(ordner, "hoehe.tif"));
            pg.Sql($"INSERT INTO vv_daten.t_imp_dateien (id_guid, name, pfad, dateiname, rasterodervektor, ausgabepfad) VALUES ('{Id}', 'Höhe', '{ordner}', 'hoehe.tif', 'r', '{ordner}')");
            Assert.True(Erstanalyse(ordner));
            return ordner;
        }

        /// <summary>Shapedatei mit zwei Gebieten (Nord, Sued) als Importdatei, Vektor-Erstanalyse</summary>
        private static string GebieteErstanalysieren(PgDatenbank pg)
        {
            string ordner = Arbeitsordner(pg);
            ShapeDatei.Schreiben(Path.Combine(ordner, "gebiete"), new List<Tuple<string, int, double[][]>>
            {
                Tuple.Create("Nord", 1, new[] { new[] { 500000.0, 5600000 }, new[] { 500000.0, 5600100 }, new[] { 500100.0, 5600100 }, new[] { 500100.0, 5600000 }, new[] { 500000.0, 5600000 } }),
                Tuple.Create("Sued", 2, new[] { new[] { 500000.0, 5599800 }, new[] { 500000.0, 5599900 }, new[] { 500200.0, 5599900 }, new[] { 500200.0, 5599800 }, new[] { 500000.0, 5599800 } })
            });
            pg.Sql($"INSERT INTO vv_daten.t_imp_dateien (id_guid, name, pfad, dateiname, rasterodervektor, ausgabepfad) VALUES ('{Id}', 'Gebiete', '{ordner}', 'gebiete.shp', 'v', '{ordner}')");

            // Die Erstanalyse von Vektordateien liest und schreibt alles, meldet aber (wie im Original) kein Erfolg zurück.
            Erstanalyse(ordner, "v");
            return ordner;
        }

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

        [Fact]
        public void ZuruecksetzenLoeschtGesamteUnterstrukturDerRasterdatei()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = HoeheErstanalysieren(pg);

                // wie syneVo ("MoRE: VV: Raster: Zurücksetzen Importdatei: Gesamte Unterstruktur löschen")
                Assert.True(Vorverarbeiten(ordner, "r", vorverarbeitung =>
                {
                    vorverarbeitung.Instanziiere(Id, "VorvLoeschProt");
                    var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;
                    bool erg = vorverarbeitung.ImportDateiR.UDVUnterstruktur.Löschen(Id, vorverarbeitung._rasterodervektor, "gesamt", meldungen, out meldungen);
                    vorverarbeitung.Beenden_MitMeldung_Logdatei(erg, "Löschen der Unterstruktur", meldungen.Last().Meldung_Text, meldungen.Last().Meldung_Text);
                    return erg;
                }));

                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM vv_daten.t_datenpakete_tags"));
                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM vv_daten.t_kanaele"));
                // die Erstanalyse lässt sich wieder ausführen
                Assert.True(Erstanalyse(ordner));
                Directory.Delete(ordner, true);
            }
        }

        [Fact]
        public void NetCdfErstanalyseSchreibtDimensionenVariablenUndKanaele()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = Arbeitsordner(pg);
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
                var rechtswerte = pg.Zeilen("SELECT k.wert FROM vv_daten.t_kanaele k JOIN vv_daten.t_datenpakete_tags d ON k.id_upper = d.id_guid WHERE d.p1name = 'x' ORDER BY k.index")
                                    .Select(z => Convert.ToDouble(z[0])).ToArray();
                Assert.Equal(new double[] { 500050, 500150, 500250 }, rechtswerte);
                Directory.Delete(ordner, true);
            }
        }

        [Fact]
        public void ShapedateiErstanalyseSchreibtGeometrienNachPostGIS()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = GebieteErstanalysieren(pg);

                var flaechen = pg.Zeilen("SELECT featureid, ST_Area(geom), GeometryType(geom) FROM vv_daten.tt_vektor_geom ORDER BY ST_Area(geom)");
                Assert.Equal(2, flaechen.Count);
                Assert.Equal(10000.0, Convert.ToDouble(flaechen[0][1]), 3);
                Assert.Equal(20000.0, Convert.ToDouble(flaechen[1][1]), 3);
                Assert.Equal("MULTIPOLYGON", flaechen[0][2]);
                // die Sachdaten der Features (Feld NAME) stehen als Tags
                var namen = pg.Zeilen("SELECT DISTINCT p1wert FROM vv_daten.t_datenpakete_tags WHERE p1name = 'NAME' AND p1wert <> '' ORDER BY p1wert").Select(z => Convert.ToString(z[0])).ToArray();
                Assert.Equal(new[] { "Nord", "Sued" }, namen);
                Directory.Delete(ordner, true);
            }
        }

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

        [Fact]
        public void KanalbezeichnungLiestDieDimensionenDerRasterdatei()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = HoeheErstanalysieren(pg);

                // wie syneVo ("MoRE: VV: Raster: Kanalbezeichnung")
                Assert.True(Vorverarbeiten(ordner, "r", vorverarbeitung =>
                {
                    vorverarbeitung.Instanziiere(Id, "VorvProt_via_Program_MoRE");
                    return vorverarbeitung.ImportDateiR.DimensionskanäleBezeichnen();
                }));

                Assert.Contains("Für 2 Dimensionen wurden die Kanäle analysiert", File.ReadAllText(Path.Combine(ordner, "VorvProt_via_Program_MoRE.txt")));
                Directory.Delete(ordner, true);
            }
        }

        [Fact]
        public void VektorgeometrienValidierenHeiltUngueltigeGeometrie()
        {
            using (var pg = new PgDatenbank("014_MoREVorverarbeitung/sql/vv_schema.sql"))
            {
                string ordner = GebieteErstanalysieren(pg);
                pg.Sql("UPDATE vv_daten.tt_vektor_geom SET geom = ST_GeomFromText('MULTIPOLYGON(((500000 5599800,500200 5599900,500200 5599800,500000 5599900,500000 5599800)))', ST_SRID(geom)) WHERE featureid = '1'");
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
                Assert.Equal("Self-intersection", pg.Wert("SELECT split_part(p2wert, '[', 1) FROM vv_daten.t_datenpakete_tags WHERE p1name = 'Geometrie-Validierung'"));
                Directory.Delete(ordner, true);
            }
        }
    }
}
