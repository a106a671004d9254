-- MoRE-Vorverarbeitung: PostGIS (mit Raster) und die Tabellen im Schema vv_daten, die VV liest und schreibt
-- (Importdateien, Tags der Datenpakete, Formate, Kanäle, Raster und GeoTIFFs, Vektorgeometrien).

CREATE EXTENSION IF NOT EXISTS postgis;
CREATE EXTENSION IF NOT EXISTS postgis_raster;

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

CREATE TABLE vv_daten.t_datenpakete_formate (
  id_guid text,
  id_upper text,
  entstehung text,
  beschreibung text,
  format text,
  datei text,
  tabelle text,
  nummer_im_stapel integer,
  einheit_original text,
  einheit text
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
