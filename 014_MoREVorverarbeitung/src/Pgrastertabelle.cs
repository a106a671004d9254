/*
 * Handles rasters for preprocessing in a PostGIS database. Pgrastertabelle builds a raster row
 * from a point table, stores its summary statistics and metadata as name/value tag rows, and
 * copies those tags to other objects by their IdGuid. Pgtifftabelle turns a stored raster into a
 * GeoTIFF row and a file. Both work through the connection held by the postgres object, which
 * Verbindung opens when needed and never closes. Each public operation catches its exceptions and
 * reports them as an Ereignis with Status false. A raster must be written before its statistics,
 * metadata or TIFF can be derived, and tags must be stored before they can be copied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using Npgsql;
using NpgsqlTypes;
using static SYVELIO.Datenbankfunktionen;
using static SYVELIO.Protokollierung;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// Ein Raster (eine Zeile, Schlüssel id_guid) der PostGIS-Tabelle vv_daten.t_raster_rast mit den Spalten
    /// r (raster), comment, id_guid, id_upper und bezeichner. Statistik und Metadaten des Rasters stehen als
    /// Tags (id_upper = id_guid des Rasters) in vv_daten.t_datenpakete_tags.
    /// </summary>
    public class Pgrastertabelle
    {
        /// <summary>
        /// _id_guid is the id_guid of this raster's row and the id_upper of its tag rows.
        /// </summary>
        string _id_guid;
        string _id_upper;
        string _bezeichner;
        postgres _dbpg;

        /// <summary>
        /// The constructor only stores the ids, the name and the connection holder; it does not
        /// touch the database.
        /// </summary>
        public Pgrastertabelle(string iD_Guid, string iD_Upper, postgres dBpg, string bezeichner, string art)
        {
            _id_guid = iD_Guid;
            _id_upper = iD_Upper;
            _dbpg = dBpg;
            _bezeichner = bezeichner;
        }

        public string NameSchema => "vv_daten";
        public string NameTabelle => "t_raster_rast";
        public string NameKomplett => NameSchema + "." + NameTabelle;
        public string IdGuid { get => _id_guid; set => _id_guid = value; }
        public string IdUpper { get => _id_upper; set => _id_upper = value; }
        /// <summary>
        /// SRID stays null until Schreibe_geom_nach_r succeeds, and then holds the SRID actually
        /// written.
        /// </summary>
        public int? SRID { get; set; }

        /// <summary>
        /// Null id_upper, name and SRID values become empty strings, which suits
        /// HtmlProtokollierung.Erstelle_Tabelle.
        /// </summary>
        public Dictionary<string, string> Info_Rasterattribute()
        {
            return new Dictionary<string, string>
            {
                { "Tabelle", NameKomplett },
                { "id_guid", _id_guid },
                { "id_upper", _id_upper ?? "" },
                { "Bezeichner", _bezeichner ?? "" },
                { "SRID", SRID.HasValue ? SRID.Value.ToString() : "" }
            };
        }

        /// <summary>
        /// Schreibt die Punkte (wert, geom) der Geometrietabelle als Raster: Gitter aus Breite/Höhe, linker oberer Ecke und
        /// Zellgröße des Datenpakets; jeder Punkt setzt die Zelle mit dem nächstgelegenen Gitterindex. Leere Zellen: -9999.
        /// </summary>
        public Allgemein.ErfolgUndMeldungen Schreibe_geom_nach_r(mdb MDB, Pggeomtabelle geotabelle, Raster_Datenpaket datenpaket)
        {
            var erg = new Allgemein.ErfolgUndMeldungen();
            // Any SRID of zero or below becomes 0. Example: -1 → 0.
            int srid = datenpaket.srid > 0 ? datenpaket.srid : 0;
            // The raster has w×h cells from the upper-left corner, with scales sx and sy and no
            // skew. One 32BF band is filled with -9999. Each point is moved to the center of cell
            // ROUND((x-ulx)/sx). Example: ulx=100, sx=10, x=127 gives index 3 and X=135; uly=500,
            // sy=-10, y=473 gives index 3 and Y=465. Rows with a null geom or wert are skipped.
            string sql = "INSERT INTO " + NameKomplett + " (r, comment, id_guid, id_upper, bezeichner) " +
                "SELECT ST_SetValues(ST_AddBand(ST_MakeEmptyRaster(@w, @h, @ulx, @uly, @sx, @sy, 0, 0, @srid), '32BF'::text, -9999, -9999), 1, " +
                "ARRAY(SELECT ROW(ST_SetSRID(ST_MakePoint(@ulx + (ROUND((ST_X(g.geom) - @ulx) / @sx) + 0.5) * @sx, " +
                "@uly + (ROUND((ST_Y(g.geom) - @uly) / @sy) + 0.5) * @sy), @srid), g.wert)::geomval FROM " + geotabelle.NameKomplett + " g " +
                "WHERE g.geom IS NOT NULL AND g.wert IS NOT NULL), FALSE), @kommentar, @id, @upper, @bez";
            try
            {
                // This is the shared connection, so the using block disposes only the command.
                using (var cmd = new NpgsqlCommand(sql, Verbindung()))
                {
                    cmd.Parameters.AddWithValue("w", Convert.ToInt32(datenpaket.WidthHeight.Rechts));
                    cmd.Parameters.AddWithValue("h", Convert.ToInt32(datenpaket.WidthHeight.Hoch));
                    cmd.Parameters.AddWithValue("ulx", datenpaket.UpperLeftXY.Rechts);
                    cmd.Parameters.AddWithValue("uly", datenpaket.UpperLeftXY.Hoch);
                    cmd.Parameters.AddWithValue("sx", datenpaket.ScaleXY.Rechts);
                    cmd.Parameters.AddWithValue("sy", datenpaket.ScaleXY.Hoch);
                    cmd.Parameters.AddWithValue("srid", srid);
                    cmd.Parameters.AddWithValue("kommentar", "aus " + geotabelle.NameKomplett);
                    cmd.Parameters.AddWithValue("id", _id_guid);
                    // A null id_upper or name is passed as DBNull, so the column receives SQL
                    // NULL.
                    cmd.Parameters.AddWithValue("upper", (object)_id_upper ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("bez", (object)_bezeichner ?? DBNull.Value);
                    cmd.ExecuteNonQuery();
                }
                // SRID is set only after the insert succeeded; on failure it keeps its earlier
                // value.
                SRID = srid;
                erg.Meldungen.Add(new Ereignis(false, "Raster " + _id_guid + " aus " + geotabelle.NameKomplett + " nach " + NameKomplett + " geschrieben", false, true, 1));
            }
            catch (Exception ex)
            {
                erg.Status = false;
                erg.Meldungen.Add(new Ereignis(true, "Raster " + _id_guid + " konnte nicht aus " + geotabelle.NameKomplett + " geschrieben werden:\r\n" + ex.Message, false, true, 1));
            }
            return erg;
        }

        /// <summary>
        /// Statistik des Rasters (ST_SummaryStats von Band 1) als Tags "Rasterstatistik" speichern (vorherige ersetzen).
        /// </summary>
        public Allgemein.ErfolgUndMeldungen Aktualisiere_RasterStatistik(mdb MDB)
        {
            // TRUE in ST_SummaryStats excludes nodata cells, so the -9999 fill is left out of the
            // counts. Every field is cast to text so that TagsAusAbfrage can read it with
            // GetString. The column aliases become the tag names.
            return TagsAusAbfrage("Rasterstatistik",
                "SELECT (s).count::text AS anzahl, (s).sum::text AS summe, (s).mean::text AS mittelwert, (s).stddev::text AS standardabweichung, " +
                "(s).min::text AS minimum, (s).max::text AS maximum FROM (SELECT ST_SummaryStats(r, 1, TRUE) AS s FROM " + NameKomplett + " WHERE id_guid = @id) x");
        }

        /// <summary>
        /// Metadaten des Rasters (ST_MetaData) als Tags "Rastermetadaten" speichern (vorherige ersetzen).
        /// </summary>
        public Allgemein.ErfolgUndMeldungen Aktualisiere_RasterMetadaten(mdb MDB)
        {
            // The ST_MetaData fields are cast to text as well. Their aliases become tag names,
            // numbered in this order.
            return TagsAusAbfrage("Rastermetadaten",
                "SELECT (m).upperleftx::text AS upperleftx, (m).upperlefty::text AS upperlefty, (m).width::text AS width, (m).height::text AS height, " +
                "(m).scalex::text AS scalex, (m).scaley::text AS scaley, (m).skewx::text AS skewx, (m).skewy::text AS skewy, (m).srid::text AS srid, " +
                "(m).numbands::text AS numbands FROM (SELECT ST_MetaData(r) AS m FROM " + NameKomplett + " WHERE id_guid = @id) x");
        }

        /// <summary>
        /// All six overloads copy this raster's tags of one kind and attach the copies to the
        /// target's IdGuid; only the target's IdGuid is used.
        /// </summary>
        public Allgemein.ErfolgUndMeldungen KopiereMetadatenNach(Pggeomtabelle ziel, mdb MDB) => TagsKopieren("Rastermetadaten", ziel.IdGuid);
        public Allgemein.ErfolgUndMeldungen KopiereMetadatenNach(Pgtifftabelle ziel, mdb MDB) => TagsKopieren("Rastermetadaten", ziel.IdGuid);
        public Allgemein.ErfolgUndMeldungen KopiereMetadatenNach(TiffDateiFormat ziel, mdb MDB) => TagsKopieren("Rastermetadaten", ziel.IdGuid);
        public Allgemein.ErfolgUndMeldungen KopiereStatistikNach(Pggeomtabelle ziel, mdb MDB) => TagsKopieren("Rasterstatistik", ziel.IdGuid);
        public Allgemein.ErfolgUndMeldungen KopiereStatistikNach(Pgtifftabelle ziel, mdb MDB) => TagsKopieren("Rasterstatistik", ziel.IdGuid);
        public Allgemein.ErfolgUndMeldungen KopiereStatistikNach(TiffDateiFormat ziel, mdb MDB) => TagsKopieren("Rasterstatistik", ziel.IdGuid);

        /// <summary>
        /// An existing open connection is reused, and any other state triggers Open. Callers get
        /// the shared object and must not dispose it.
        /// </summary>
        internal NpgsqlConnection Verbindung()
        {
            if (_dbpg.connPostgres.State != ConnectionState.Open)
                _dbpg.connPostgres.Open();
            return _dbpg.connPostgres;
        }

        /// <summary>
        /// Turns the first result row into tags of the given kind, one per column, keyed by this
        /// raster's id.
        /// </summary>
        private Allgemein.ErfolgUndMeldungen TagsAusAbfrage(string entstehung, string sql)
        {
            var erg = new Allgemein.ErfolgUndMeldungen();
            try
            {
                var werte = new List<KeyValuePair<string, string>>();
                using (var cmd = new NpgsqlCommand(sql, Verbindung()))
                {
                    cmd.Parameters.AddWithValue("id", _id_guid);
                    using (var rdr = cmd.ExecuteReader())
                    {
                        if (rdr.Read())
                            for (int i = 0; i < rdr.FieldCount; i++)
                                werte.Add(new KeyValuePair<string, string>(rdr.GetName(i), rdr.IsDBNull(i) ? "" : rdr.GetString(i)));
                    }
                }
                // No row means no raster with this id_guid. The method returns before
                // TagsLoeschen, so earlier tags stay in place.
                if (werte.Count == 0)
                {
                    erg.Status = false;
                    erg.Meldungen.Add(new Ereignis(true, "Raster " + _id_guid + " gibt es in " + NameKomplett + " nicht (" + entstehung + ")", false, true, 1));
                    return erg;
                }
                // Deleting first means a repeated call replaces the tags of this kind rather than
                // adding a second set.
                TagsLoeschen(entstehung, _id_guid);
                // Tags are numbered from 1 in column order. For the statistics this gives anzahl=1
                // through maximum=6.
                int sortierung = 0;
                foreach (var w in werte)
                    TagSchreiben(entstehung, ++sortierung, _id_guid, w.Key, w.Value);
                erg.Meldungen.Add(new Ereignis(false, entstehung + " zu Raster " + _id_guid + " gespeichert", false, true, 1));
            }
            catch (Exception ex)
            {
                erg.Status = false;
                erg.Meldungen.Add(new Ereignis(true, entstehung + " zu Raster " + _id_guid + " nicht gespeichert:\r\n" + ex.Message, false, true, 1));
            }
            return erg;
        }

        /// <summary>
        /// Deletes the target's tags of this kind, then inserts copies of the raster's tags with
        /// id_upper set to the target and a new md5-based id_guid each. If the raster has no such
        /// tags, the target ends up with none and no error is reported.
        /// </summary>
        private Allgemein.ErfolgUndMeldungen TagsKopieren(string entstehung, string zielIdGuid)
        {
            var erg = new Allgemein.ErfolgUndMeldungen();
            try
            {
                TagsLoeschen(entstehung, zielIdGuid);
                using (var cmd = new NpgsqlCommand(
                    "INSERT INTO vv_daten.t_datenpakete_tags (entstehung, sortierung, id_guid, id_upper, datentyp, objekttyp, p1name, p1wert, ebene) " +
                    "SELECT entstehung, sortierung, md5(random()::text || clock_timestamp()::text), @ziel, datentyp, objekttyp, p1name, p1wert, ebene " +
                    "FROM vv_daten.t_datenpakete_tags WHERE id_upper = @id AND entstehung = @entstehung", Verbindung()))
                {
                    // A null target id becomes an empty string, matching how TagsLoeschen treats a
                    // null id.
                    cmd.Parameters.AddWithValue("ziel", zielIdGuid ?? "");
                    cmd.Parameters.AddWithValue("id", _id_guid);
                    cmd.Parameters.AddWithValue("entstehung", entstehung);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                erg.Status = false;
                erg.Meldungen.Add(new Ereignis(true, entstehung + " von Raster " + _id_guid + " nach " + zielIdGuid + " nicht kopiert:\r\n" + ex.Message, false, true, 1));
            }
            return erg;
        }

        /// <summary>
        /// This method has no catch of its own. Errors propagate into the try block of the calling
        /// method.
        /// </summary>
        private void TagsLoeschen(string entstehung, string idUpper)
        {
            using (var cmd = new NpgsqlCommand("DELETE FROM vv_daten.t_datenpakete_tags WHERE id_upper = @id AND entstehung = @entstehung", Verbindung()))
            {
                cmd.Parameters.AddWithValue("id", idUpper ?? "");
                cmd.Parameters.AddWithValue("entstehung", entstehung);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Each tag row gets a fresh Guid as its id_guid, is linked to its owner by id_upper, and
        /// uses the fixed values 'string', 0 and 3.
        /// </summary>
        private void TagSchreiben(string entstehung, int sortierung, string idUpper, string name, string wert)
        {
            using (var cmd = new NpgsqlCommand(
                "INSERT INTO vv_daten.t_datenpakete_tags (entstehung, sortierung, id_guid, id_upper, datentyp, objekttyp, p1name, p1wert, ebene) " +
                "VALUES (@entstehung, @sortierung, @guid, @upper, 'string', 0, @name, @wert, 3)", Verbindung()))
            {
                cmd.Parameters.AddWithValue("entstehung", entstehung);
                cmd.Parameters.AddWithValue("sortierung", sortierung);
                cmd.Parameters.AddWithValue("guid", Guid.NewGuid().ToString());
                cmd.Parameters.AddWithValue("upper", idUpper);
                cmd.Parameters.AddWithValue("name", name);
                cmd.Parameters.AddWithValue("wert", wert ?? "");
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Ein GeoTIFF (eine Zeile, Schlüssel id_guid) der Tabelle vv_daten.t_raster_tiff mit den Spalten
    /// tiff (bytea, ST_AsTIFF), id_guid, id_upper und id_guid_raster (das Quellraster in vv_daten.t_raster_rast).
    /// </summary>
    public class Pgtifftabelle
    {
        string _id_guid;
        string _id_upper;
        postgres _dbpg;

        public Pgtifftabelle(string iD_Guid, string iD_Upper, postgres dBpg, string art)
        {
            _id_guid = iD_Guid;
            _id_upper = iD_Upper;
            _dbpg = dBpg;
        }

        public string NameSchema => "vv_daten";
        public string NameTabelle => "t_raster_tiff";
        public string NameKomplett => NameSchema + "." + NameTabelle;
        public string IdGuid { get => _id_guid; set => _id_guid = value; }

        /// <summary>
        /// Das Raster als GeoTIFF in die Tiff-Tabelle schreiben und als Datei ablegen.
        /// </summary>
        public Allgemein.ErfolgUndMeldungen Schreibe_r_nach_tiff_und_tiffdatei(Pgrastertabelle raster, FileInfo tiffdatei)
        {
            var erg = new Allgemein.ErfolgUndMeldungen();
            try
            {
                // The raster's connection is used, so both tables are reached through the same
                // postgres connection.
                NpgsqlConnection conn = raster.Verbindung();
                using (var cmd = new NpgsqlCommand(
                    "INSERT INTO " + NameKomplett + " (tiff, id_guid, id_upper, id_guid_raster) " +
                    "SELECT ST_AsTIFF(r), @id, @upper, id_guid FROM " + raster.NameKomplett + " WHERE id_guid = @raster", conn))
                {
                    cmd.Parameters.AddWithValue("id", _id_guid);
                    cmd.Parameters.AddWithValue("upper", (object)_id_upper ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("raster", raster.IdGuid);
                    // A result of zero inserted rows means the source raster is missing. The
                    // exception is caught below and reported as a failure.
                    if (cmd.ExecuteNonQuery() == 0)
                        throw new Exception("Raster " + raster.IdGuid + " gibt es in " + raster.NameKomplett + " nicht.");
                }
                byte[] tiff;
                using (var cmd = new NpgsqlCommand("SELECT tiff FROM " + NameKomplett + " WHERE id_guid = @id", conn))
                {
                    cmd.Parameters.AddWithValue("id", _id_guid);
                    // Npgsql returns the bytea value as a byte array.
                    tiff = (byte[])cmd.ExecuteScalar();
                }
                // The target folder is created if needed. WriteAllBytes replaces an existing file
                // with the same name.
                Directory.CreateDirectory(tiffdatei.DirectoryName);
                File.WriteAllBytes(tiffdatei.FullName, tiff);
                erg.Meldungen.Add(new Ereignis(false, "GeoTIFF " + tiffdatei.FullName + " aus Raster " + raster.IdGuid + " geschrieben", false, true, 1));
            }
            catch (Exception ex)
            {
                erg.Status = false;
                // The null-conditional keeps the error message from failing when tiffdatei itself
                // is null.
                erg.Meldungen.Add(new Ereignis(true, "GeoTIFF " + tiffdatei?.FullName + " aus Raster " + raster.IdGuid + " nicht geschrieben:\r\n" + ex.Message, false, true, 1));
            }
            return erg;
        }
    }
}
