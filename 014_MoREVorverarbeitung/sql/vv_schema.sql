-- MoRE-Vorverarbeitung: PostGIS (mit Raster) und die Tabellen im Schema vv_daten, die VV liest und schreibt
-- (Importdateien, Tags der Datenpakete, Formate, Kanäle, Raster und GeoTIFFs, Vektorgeometrien).

CREATE EXTENSION IF NOT EXISTS postgis;
CREATE EXTENSION IF NOT EXISTS postgis_raster;
-- ST_AsTIFF (GeoTIFFs der Datenpakete) braucht den GDAL-Treiber GTiff, den PostGIS sonst nicht lädt
DO $$ BEGIN EXECUTE format('ALTER DATABASE %I SET postgis.gdal_enabled_drivers = %L', current_database(), 'GTiff'); END $$;

CREATE SCHEMA IF NOT EXISTS vv_daten;
CREATE SCHEMA IF NOT EXISTS vv_basis;

-- die zu verarbeitenden Dateien (Raster r, Vektor v)
CREATE TABLE vv_daten.t_imp_dateien (
  id_guid text PRIMARY KEY,
  name text,
  pfad text,
  dateiname text,
  rasterodervektor text,
  ausgabepfad text,
  srid integer,
  quell_spatialref_proj4 text,
  quell_spatialref_wkt text
);

-- Eigenschaften (Tags) der Dateien und Datenpakete, als Baum über id_upper
CREATE TABLE vv_daten.t_datenpakete_tags (
  id_guid text,
  id_upper text,
  entstehung text,
  sortierung integer,
  datentyp text,
  objekttyp integer,
  ebene integer,
  p1name text, p1wert text,
  p2name text, p2wert text,
  p3name text, p3wert text,
  p4name text, p4wert text,
  messgroesse text,
  einheit text,
  manuell boolean DEFAULT false
);

-- Formate (Tabellen, Dateien) eines Datenpakets (id_upper), wie Tabelle_oder_Datei.get_INSERT_Script sie schreibt
CREATE TABLE vv_daten.t_datenpakete_formate (
  id_guid text,
  id_upper text,
  entstehungsvorgang_kurz text,
  entstehungsvorgang_lang text,
  index integer,
  bezeichner text,
  format text,
  beschreibung text,
  bemerkung text,
  erstelldatum date,
  erstelluhrzeit time,
  datei text,
  tabelle_sql text,
  tabelle text,
  einheit text,
  einheit_original text
);

-- Kanäle (Werte entlang einer Dimension, z. B. Rechts-/Hochwerte, Zeitschritte) einer Dimension (id_upper)
CREATE TABLE vv_daten.t_kanaele (
  id_guid text,
  id_upper text,
  index integer,
  wert double precision,
  name text
);

CREATE TABLE vv_daten.t_kanale_zwspeicher (
  index integer,
  name text
);

CREATE TABLE vv_daten.t_raster_rast (
  r raster,
  comment text,
  id_guid text,
  id_upper text,
  bezeichner text
);

CREATE TABLE vv_daten.t_raster_tiff (
  tiff bytea,
  id_guid text,
  id_upper text,
  id_guid_raster text
);

CREATE TABLE vv_daten.tt_vektor_geom (
  bezeichner character varying(200),
  featureid character varying(200),
  nummer character varying(200),
  wert double precision,
  geom geometry,
  id_guid character varying(60)
);

CREATE TABLE vv_basis.t_auswahlfelder (
  thema text,
  schluessel text,
  wert text
);

-- Löschscripte der Unterstruktur je Importdatei (impdatei), die "Zurücksetzen Importdatei" (UDV_Unterstruktur.Löschen)
-- nach reihenfolge ausführt: loeschtyp 'geometriedaten' (Raster, GeoTIFFs, Vektorgeometrien, ihre Formate) und 'gesamt'
-- (dazu Kanäle und Tags; manuelle Tags bleiben). Zeilen mit typ 'importdatenpakete > tiff-Dateien' nennen in script
-- eine GeoTIFF-Datei, die gelöscht wird; sonst ist script ein SQL-Befehl über den Tag-Baum der Datei (baum).
CREATE VIEW vv_daten.v_raster_unterstruktur AS
WITH RECURSIVE baum AS (
  SELECT id_guid AS impdatei, id_guid FROM vv_daten.t_imp_dateien WHERE rasterodervektor = 'r'
  UNION
  SELECT b.impdatei, t.id_guid FROM vv_daten.t_datenpakete_tags t JOIN baum b ON t.id_upper = b.id_guid
)
SELECT DISTINCT b.impdatei, 'importdatenpakete > tiff-Dateien'::text AS typ, f.datei AS script, 'geometriedaten'::text AS loeschtyp, 1 AS reihenfolge
FROM baum b JOIN vv_daten.t_datenpakete_formate f ON b.id_guid IN (f.id_guid, f.id_upper)
WHERE COALESCE(f.datei, '') <> ''
UNION ALL
SELECT i.id_guid, s.typ, format('WITH RECURSIVE baum AS (SELECT %L::text AS id_guid UNION SELECT t.id_guid FROM vv_daten.t_datenpakete_tags t ' ||
         'JOIN baum b ON t.id_upper = b.id_guid) DELETE FROM %s WHERE %s', i.id_guid, s.typ, s.bedingung), s.loeschtyp, s.reihenfolge
FROM vv_daten.t_imp_dateien i CROSS JOIN (VALUES
  ('vv_daten.t_raster_tiff', 'id_guid IN (SELECT id_guid FROM baum) OR id_upper IN (SELECT id_guid FROM baum)', 'geometriedaten', 2),
  ('vv_daten.t_raster_rast', 'id_guid IN (SELECT id_guid FROM baum) OR id_upper IN (SELECT id_guid FROM baum)', 'geometriedaten', 3),
  ('vv_daten.t_datenpakete_formate', 'id_guid IN (SELECT id_guid FROM baum) OR id_upper IN (SELECT id_guid FROM baum)', 'geometriedaten', 4),
  ('vv_daten.t_kanaele', 'id_upper IN (SELECT id_guid FROM baum)', 'gesamt', 5),
  ('vv_daten.t_datenpakete_tags', 'id_guid IN (SELECT id_guid FROM baum) AND NOT manuell', 'gesamt', 6)) s(typ, bedingung, loeschtyp, reihenfolge)
WHERE i.rasterodervektor = 'r';

CREATE VIEW vv_daten.v_vektor_unterstruktur AS
SELECT i.id_guid AS impdatei, s.typ, format('WITH RECURSIVE baum AS (SELECT %L::text AS id_guid UNION SELECT t.id_guid FROM vv_daten.t_datenpakete_tags t ' ||
         'JOIN baum b ON t.id_upper = b.id_guid) DELETE FROM %s WHERE %s', i.id_guid, s.typ, s.bedingung) AS script, s.loeschtyp, s.reihenfolge
FROM vv_daten.t_imp_dateien i CROSS JOIN (VALUES
  ('vv_daten.tt_vektor_geom', 'id_guid IN (SELECT id_guid FROM baum)', 'geometriedaten', 1),
  ('vv_daten.t_datenpakete_formate', 'id_guid IN (SELECT id_guid FROM baum) OR id_upper IN (SELECT id_guid FROM baum)', 'geometriedaten', 2),
  ('vv_daten.t_kanaele', 'id_upper IN (SELECT id_guid FROM baum)', 'gesamt', 3),
  ('vv_daten.t_datenpakete_tags', 'id_guid IN (SELECT id_guid FROM baum) AND NOT manuell', 'gesamt', 4)) s(typ, bedingung, loeschtyp, reihenfolge)
WHERE i.rasterodervektor = 'v';

-- Datenpakete (Subsets und aus ihnen berechnete Pakete), wie 'Importdateien > SchreibeInfoszumDatenpaketinDatenpaketetabelle'
-- sie anlegt, und ihre Vorgänger (Importpaket oder Datenpakete), wie 'Importdateien > VerknüpfeDatenpaketmitVorgänger' sie verknüpft
CREATE TABLE vv_daten.t_datenpakete (
  id_guid text PRIMARY KEY,
  name text,
  rasterodervektor text,
  ausgabepfad text,
  angelegt_durch text,
  angelegt_am timestamp DEFAULT now()
);

CREATE TABLE vv_daten.t_datenpakete_abfolge (
  id_guid text,
  id_upper text
);

-- Ausschnitte für die Subsets: geografischer Bereich (Rechteck der Rechts-/Hochwerte), Feldbereich (Attributfilter eines
-- Vektorlayers in OGR-SQL), Variablenbereich (Variablen einer Rasterdatei, bei GeoTIFFs die Bänder "Band 1", ...)
CREATE TABLE vv_daten.t_geobereiche (
  id_guid text PRIMARY KEY,
  name text,
  kurzname text,
  von_rechts double precision,
  bis_rechts double precision,
  von_hoch double precision,
  bis_hoch double precision
);

CREATE TABLE vv_daten.t_feldbereiche (
  id_guid text PRIMARY KEY,
  name text,
  bereich_sql text
);

CREATE TABLE vv_daten.t_variablenbereiche (
  id_guid text PRIMARY KEY,
  name text,
  variablenname text,
  regel_ungueltige_werte text
);

CREATE TABLE vv_daten.t_variablenbereiche_variablen (
  id_guid text PRIMARY KEY,
  id_upper text,
  name text,
  bezeichner text,
  formel text DEFAULT '',
  von text,
  bis text,
  einheit_original text,
  einheit_neu text
);

-- Importpakete (in syneVo "Exportpaket"): welcher Ausschnitt einer Importdatei (id_upper) als Subset in die Datenpakete
-- übernommen wird; Raster über die Zellindizes der Rechts-/Hochachse, Vektor über Layer, Geo- und Feldbereich
CREATE TABLE vv_daten.t_importpakete (
  id_guid text PRIMARY KEY,
  id_upper text,
  bezeichner text,
  id_guid_geobereich text,
  raumbereich text,
  srid_ziel integer,
  id_guid_layer text,
  id_guid_feldbereich text,
  feldname_feature_bezeichner text,
  feldname_feature_id text,
  feldname_feature_nummer text,
  rechtsachsename text,
  hochachsename text,
  von_rechts_index integer,
  bis_rechts_index integer,
  von_hoch_index integer,
  bis_hoch_index integer,
  rescale_x text,
  rescale_y text,
  raum_resampling_methode text,
  raum_regel_ungueltige_werte text,
  zeitachsenname text,
  zeitbereich text,
  aufloesung_zeit text,
  aufloesung_zeit_einheit text,
  index_start integer,
  index_end integer,
  sampling_naming text,
  sampling_unit text,
  wdh_anzahl integer,
  wdh_intervall_templatekette integer,
  wdh_intervall_templatekette_einheit text,
  wdh_intervall_benennungsmuster text,
  zeit_aggregierung_methode text,
  zeit_regel_ungueltige_werte text,
  id_guid_variablenbereich text
);

-- das zuletzt entstandene Raster (vv_daten.t_raster_rast) jedes Datenpakets, über seine Formate
CREATE VIEW vv_daten.v_datenpakete_endraster AS
SELECT DISTINCT ON (f.id_upper) f.id_upper AS id_datenpaket, f.id_guid, f.einheit, f.einheit_original, r.r
FROM vv_daten.t_datenpakete_formate f JOIN vv_daten.t_raster_rast r ON r.id_guid = f.id_guid
ORDER BY f.id_upper, f.index DESC, f.erstelldatum DESC, f.erstelluhrzeit DESC;

-- Ergebnisse der Vektor/Raster-Verschneidung (Datenpaket 1 Vektor, 2 Raster) mit der Formel, die 'Formel auswerten'
-- je Feature rechnet, und die Rasterstatistik je Feature (wert: Ergebnis der Formel)
CREATE TABLE vv_daten.t_verschneiderg (
  id_guid text PRIMARY KEY,
  id_guid_dp1 text,
  id_guid_dp2 text,
  name_dp1 text,
  name_dp2 text,
  erstelldatum date,
  erstelluhrzeit time,
  einheit_raster_original text,
  formel text,
  formel_einheiten text
);

CREATE TABLE vv_daten.t_verschneiderg_variablen (
  id_guid text PRIMARY KEY,
  id_upper text,
  featureid text,
  bezeichner text,
  stat_count bigint,
  stat_sum double precision,
  stat_mean double precision,
  stat_sigma double precision,
  stat_min double precision,
  stat_max double precision,
  wert double precision
);
