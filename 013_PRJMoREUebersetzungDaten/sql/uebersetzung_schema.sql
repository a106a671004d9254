-- Übersetzung der MoRE-Daten (MoRE_UebersetzungDaten.Haupt): aktuelle Sprache der Datenbank und die Übersetzungstabelle,
-- über die die Prüflisten (FehlerWarnScripte) und die Übersetzung selbst laufen.
-- Je Zeile: in Tabelle "tabelle" (Schema.Tabelle), Spalte "spalte", wird der Begriff der einen Sprache durch den der
-- anderen ersetzt. "ars" ist die Art des Eintrags (z. B. Auswahlfeld, Variablenname).

CREATE SCHEMA IF NOT EXISTS uebersetzung;

CREATE TABLE uebersetzung.t_aktuelle_sprache (
  aktuelle_sprache text NOT NULL
);
INSERT INTO uebersetzung.t_aktuelle_sprache VALUES ('_de');

CREATE TABLE uebersetzung.t_uebersetzungen (
  id serial PRIMARY KEY,
  tabelle text NOT NULL,
  spalte text NOT NULL,
  ars text,
  sprache_de text,
  sprache_eng text
);

-- Zeilen in cvUDV.mdb, die die Übersetzung liest:
--   T_Daten_Quellen/T_Daten_Provider: Datenquelle "postgres" mit dem Npgsql-Verbindungsstring
--   T_Allgemeine_Parameter 'Übersetzung > Trigger': uebersetzung_parameter.sql
