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
