-- MoRE: Schemas und Tabellen, die Rechenkern, Frachtberechnung, Abflussbaum/Oberlieger und der KKM-Rechenkern
-- lesen und schreiben (PostgreSQL, schlichteste arbeitsfähige Form). Ausführen in einer leeren Datenbank:
--   psql -d <db> -f 010_MoRE/sql/more_schema.sql

CREATE SCHEMA IF NOT EXISTS eingangsdaten;
CREATE SCHEMA IF NOT EXISTS metadaten;
CREATE SCHEMA IF NOT EXISTS berechnung;
CREATE SCHEMA IF NOT EXISTS ergebnisse;
CREATE SCHEMA IF NOT EXISTS szenarien;
CREATE SCHEMA IF NOT EXISTS immissionsmodul;
CREATE SCHEMA IF NOT EXISTS messdaten;
CREATE SCHEMA IF NOT EXISTS dokumentation;
CREATE SCHEMA IF NOT EXISTS kkm_eingangsdaten;
CREATE SCHEMA IF NOT EXISTS kkm_metadaten;
CREATE SCHEMA IF NOT EXISTS kkm_berechnung;
CREATE SCHEMA IF NOT EXISTS kkm_ergebnisse;
CREATE SCHEMA IF NOT EXISTS kkm_szenarien;

-- Planungseinheiten: Analysegebiete, die ganz oder (mit Faktor je Variable) teilweise in einer Planungseinheit liegen;
-- "Planungseinheiten Ergebnisse berechnen" summiert die aggregierbaren Endergebnisse eines Ergebnissatzes darauf
CREATE TABLE eingangsdaten.t_planungseinheiten (
  id integer PRIMARY KEY,
  kennung text,
  name text
);

CREATE TABLE eingangsdaten.t_planungseinheiten_analysegebiete_vollstaendig (
  id_planungseinheit integer NOT NULL,
  id_analysegebiet integer NOT NULL
);

CREATE TABLE eingangsdaten.t_planungseinheiten_analysegebiete_teilweise (
  id integer PRIMARY KEY,
  id_planungseinheit integer NOT NULL,
  id_analysegebiet integer NOT NULL
);

CREATE TABLE eingangsdaten.t_planungseinheiten_analysegebiete_teilweise_faktoren (
  id_planungseinheit_analysegebiet_teilweise integer NOT NULL,
  id_var integer NOT NULL,
  faktor double precision
);

CREATE TABLE metadaten.t_bilanzgroessen (
  id integer PRIMARY KEY,
  aggregierbar boolean
);

CREATE TABLE metadaten.t_spezifikationen (
  id integer PRIMARY KEY,
  id_bilanzgroesse integer,
  aggregierbar boolean
);

-- weitere Summen je Planungseinheit: die Werte der Eintragspfad-Variablen ergeben zusammen die Endergebnis-Variable
CREATE TABLE metadaten.t_planungseinheiten_aggregierung_zuordnung_variablen (
  id_eintragspfad integer NOT NULL,
  id_endergebnis integer NOT NULL
);

CREATE TABLE ergebnisse.t_ergebnisse_planungseinheiten (
  id_ergebnissatz integer,
  id_var integer,
  id_flaeche integer,
  jahr integer,
  bilanz_zeitraum text,
  wert double precision
);

-- Analysegebiete (Flächen) und ihr Abfluss: jedes Gebiet entwässert in id_unterlieger, bei Aufteilung zusätzlich in id_split
-- (Spalten wie der Datenimport "Analysegebiete" sie schreibt)
CREATE TABLE eingangsdaten.t_flaechen (
  id integer PRIMARY KEY,
  id_unterlieger integer,
  bezeichnung text,
  id_split integer,
  flaeche double precision,
  land text,
  bundesland text,
  meeresgebiet text,
  flussgebietseinheit text,
  flusssystem text,
  name_zu_codierung text,
  koordinierungsraum text,
  teileinzugsgebiet text,
  helcom_bezugsraum text,
  helcom_fzg text,
  helcom_monitoring boolean,
  icpdr_bezugsraum text,
  id_teilbearbeitungsgebiet integer,
  name_teilbearbeitungsgebiet text,
  beschreibung_teilbearbeitungsgebiet text,
  id_bearbeitungsgebiet integer,
  name_bearbeitungsgebiet text,
  fgkz_von text,
  fgkz_bis text,
  datum text,
  bemerkungen text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

-- Anzahl der Zuläufe je Gebiet
CREATE VIEW eingangsdaten.v_flaechen_zulauf AS
SELECT f1.id,
       (SELECT count(*) FROM eingangsdaten.t_flaechen f2 WHERE f2.id_unterlieger = f1.id)
     + (SELECT count(*) FROM eingangsdaten.t_flaechen f2 WHERE f2.id_split = f1.id) AS nzulauf
FROM eingangsdaten.t_flaechen f1;

-- Abflüsse: 0 ohne Aufteilung, 1 Hauptabfluss bei Aufteilung, 2 abgeteilter Abfluss
CREATE VIEW eingangsdaten.v_flaechen_abfluss AS
SELECT f.id, f.id_unterlieger, 0 AS split_modus FROM eingangsdaten.t_flaechen f WHERE f.id_split IS NULL
UNION ALL
SELECT f.id, f.id_unterlieger, 1 AS split_modus FROM eingangsdaten.t_flaechen f WHERE f.id_split IS NOT NULL
UNION ALL
SELECT f.id, f.id_split AS id_unterlieger, 2 AS split_modus FROM eingangsdaten.t_flaechen f WHERE f.id_split IS NOT NULL;

-- alle Variablen (art: 1 Modellkonstante, 2/3 Fläche ohne/mit Jahr, 4/5 Punktquelle ohne/mit Jahr; VariablenArt)
CREATE TABLE metadaten.t_variablen_gesamt (
  id serial PRIMARY KEY,
  name text NOT NULL,
  beschreibung text,
  kategorie text,
  einheit text,
  art integer,
  familie text,
  stoff text,
  punktquellentyp integer DEFAULT 0,
  ergebnis_schreiben boolean
);

CREATE TABLE metadaten.t_stoffzuordnung (
  id serial PRIMARY KEY,
  stoffgruppe text NOT NULL,
  stoff_lang text NOT NULL
);

-- Metadaten der zeitbezogenen Flächen- und Punktquellenvariablen: Stoff (eines Rechenwegs), Beschreibung, Einheit,
-- Kategorie ('2' Endergebnis) und ob das Ergebnis in den Ergebnissatz geschrieben wird
CREATE TABLE metadaten.t_variablen_flaeche_zeit (
  id_var integer NOT NULL,
  name text,
  id_stoff integer,
  beschreibung text,
  iwg_einheit text,
  iwg_kategorie text,
  ergebnis_schreiben boolean,
  id_spezifikation integer,
  bilanz_zeitraum boolean
);

CREATE TABLE metadaten.t_variablen_punkt_zeit (
  id_var integer NOT NULL,
  name text,
  beschreibung text,
  iwg_einheit text,
  iwg_kategorie text,
  ergebnis_schreiben boolean
);

-- dasselbe für die Variablen ohne Zeitbezug und die Modellkonstanten (Export und Löschen von Eingangsdaten)
CREATE TABLE metadaten.t_variablen_flaeche (
  id_var integer NOT NULL,
  name text,
  beschreibung text,
  iwg_einheit text,
  iwg_kategorie text,
  ergebnis_schreiben boolean
);

CREATE TABLE metadaten.t_variablen_punkt (
  id_var integer NOT NULL,
  name text,
  beschreibung text,
  iwg_einheit text,
  iwg_kategorie text,
  ergebnis_schreiben boolean
);

CREATE TABLE metadaten.t_modellkonstanten (
  id_var integer NOT NULL,
  name text,
  beschreibung text,
  einheit text
);

-- Herkunft der Eingangsdaten (id_dokumentation_eingangsdatensatz der Eingangsdaten) und Literatur, die der Import anlegt
CREATE TABLE dokumentation.t_eingangsdaten (
  id integer PRIMARY KEY,
  beschreibung text,
  name text,
  bemerkungen text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text
);

CREATE TABLE metadaten.t_literatur (
  id integer PRIMARY KEY,
  reference_short text,
  bemerkung text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text
);

-- Variablenfamilien, zu denen für einen Stoff keine Variable angelegt ist
CREATE VIEW metadaten.v_variablen_undefiniert_stoff AS
SELECT DISTINCT vg.familie, sz.stoff_lang
FROM metadaten.t_variablen_gesamt vg CROSS JOIN metadaten.t_stoffzuordnung sz
WHERE vg.familie IS NOT NULL AND vg.stoff IS NOT NULL
  AND NOT EXISTS (SELECT 1 FROM metadaten.t_variablen_gesamt v2 WHERE v2.familie = vg.familie AND v2.stoff = sz.stoff_lang);

CREATE TABLE metadaten.t_gw_trans_topologie (
  id_flaeche_von integer NOT NULL,
  id_flaeche_nach integer NOT NULL
);

-- Modellkonstanten je Variante (1 = Basisvariante)
CREATE TABLE eingangsdaten.t_modellkonstanten (
  id_var integer NOT NULL,
  id_variante integer NOT NULL DEFAULT 1,
  wert double precision,
  id_dokumentation_eingangsdatensatz integer,
  datum date,
  bemerkungen text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

CREATE TABLE eingangsdaten.t_punktquellen (
  id_punktquelle integer PRIMARY KEY,
  id_analysegebiet integer,
  typ text,
  gueltigkeit text,
  anlage_id text,
  anlage_id_art text
);

CREATE TABLE eingangsdaten.t_variablen_punktquelle (
  id_punktquelle integer NOT NULL,
  id_var integer NOT NULL,
  id_variante integer NOT NULL DEFAULT 1,
  wert double precision,
  id_dokumentation_eingangsdatensatz integer,
  datum date,
  bemerkungen text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

CREATE TABLE eingangsdaten.t_variablen_punktquelle_zeit (
  id_punktquelle integer NOT NULL,
  id_var integer NOT NULL,
  id_variante integer NOT NULL DEFAULT 1,
  jahr integer NOT NULL,
  wert double precision,
  id_dokumentation_eingangsdatensatz integer,
  datum date,
  bemerkungen text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

-- Rechenstapel des Rechenkerns: je Schritt (t_rechenstapel_rechenwege) ein Rechenweg oder ein anderer Stapel; ein Rechenweg
-- besteht aus Rechenschritten mit je einer Formel (id_formelinhalt). Die Kopier- und Nummerierfunktionen von syneVo
-- schreiben die Spalten erstellt_durch/angelegt_*.
CREATE TABLE berechnung.t_rechenstapel_vwg (
  id serial PRIMARY KEY,
  bezeichnung text NOT NULL,
  id_bilanzgroesse text,
  id_stoffgruppe text,
  zeitbezug text,
  bilanz_zeitraum boolean DEFAULT false,
  erstellt_durch text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

CREATE TABLE berechnung.t_rechenwege (
  id integer PRIMARY KEY,
  thema text,
  variante text,
  stoffgruppe text,
  erstellt_durch text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

CREATE TABLE berechnung.t_rechenstapel_rechenwege (
  id integer PRIMARY KEY,
  id_rechenstapel integer NOT NULL,
  id_rechenweg integer,
  aktiv boolean DEFAULT true,
  bemerkungen text,
  schritt text,
  id_rechenstapel_als_schritt integer,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

CREATE TABLE berechnung.t_formeln (
  id integer PRIMARY KEY,
  titel text,
  variante text,
  formel text NOT NULL,
  ergebnis_variable text NOT NULL
);

CREATE TABLE berechnung.t_rechenschritte (
  id integer PRIMARY KEY,
  id_rechenweg integer NOT NULL,
  id_formelinhalt integer NOT NULL,
  aktiv boolean DEFAULT true,
  bemerkungen text,
  schritt text NOT NULL,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

-- Szenarien (Maßnahmenkombinationen art 1, Varianten art 2) mit ihren Maßnahmen, wie "Szenario kopieren" sie liest und schreibt
CREATE TABLE szenarien.t_szenarien (
  id integer PRIMARY KEY,
  name text NOT NULL,
  bearbeiter text,
  erstellt_am date,
  bemerkungen text,
  art integer NOT NULL,
  id_quelle integer,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am date
);

CREATE TABLE szenarien.t_massnahmen_referenzen (
  id integer PRIMARY KEY,
  id_massnahme integer,
  id_szenario integer NOT NULL,
  nummer integer,
  bemerkungen text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am date
);

-- die Varianten von Variablen je Szenario, die der Rechenkern über v_szenarien liest
CREATE TABLE szenarien.t_szenario_varianten (
  szenario_art integer NOT NULL,
  szenario_name text NOT NULL,
  wirkung_name text,
  var_name text NOT NULL,
  var_id integer,
  var_art integer,
  variante_nummer integer,
  variante_beschreibung text
);

CREATE VIEW szenarien.v_szenarien AS SELECT v.* FROM szenarien.t_szenario_varianten v;

CREATE TABLE eingangsdaten.t_variablen_flaeche (
  id_flaeche integer NOT NULL,
  id_var integer NOT NULL,
  id_variante integer NOT NULL DEFAULT 1,
  wert double precision,
  id_dokumentation_eingangsdatensatz integer,
  datum date,
  bemerkungen text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

CREATE TABLE eingangsdaten.t_variablen_flaeche_zeit (
  id_flaeche integer NOT NULL,
  id_var integer NOT NULL,
  id_variante integer NOT NULL DEFAULT 1,
  jahr integer NOT NULL,
  wert double precision,
  id_dokumentation_eingangsdatensatz integer,
  datum date,
  bemerkungen text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

CREATE TABLE metadaten.t_bilanz_zeitraeume (
  name text NOT NULL,
  jahr_von integer NOT NULL,
  jahr_bis integer NOT NULL
);

-- Ergebnisse
CREATE TABLE ergebnisse.t_abfluss_baum (
  schritt integer,
  nschleife integer,
  id_von integer,
  id_nach integer,
  split_modus integer
);

CREATE TABLE ergebnisse.t_gesamtflaeche_oberlieger (
  id_flaeche integer,
  flaeche double precision
);

CREATE TABLE ergebnisse.t_rechenlaeufe (
  id serial PRIMARY KEY,
  rechenstapel text,
  datum timestamp DEFAULT now(),
  anwender text,
  szenario text,
  jahre text,
  stoffe text,
  anzahl_fehler integer,
  anzahl_formeln integer,
  anzahl_analysegebiete integer,
  rechenzeit integer,
  bilanz_zeitraum boolean,
  bemerkung text
);

CREATE TABLE ergebnisse.t_rechenlauf_ergebnisse (
  id_rechenlauf bigint,
  flaechen_id bigint,
  jahr integer,
  var_name text,
  var_wert double precision,
  beschreibung text,
  kategorie text,
  einheit text,
  id_var bigint,
  bilanz_zeitraum text,
  punktquellen_id bigint
);

CREATE TABLE ergebnisse.t_protokoll_details (
  id bigserial,
  id_rechenlauf integer,
  schritt integer,
  flaechen_id integer,
  punktquellen_id integer,
  jahr integer,
  bilanz_zeitraum text,
  rechenstapel text,
  rechenweg_thema text,
  rechenweg_variante text,
  rechenweg_stoffgruppe text,
  formel_id integer,
  formel_name text,
  formel_variante text,
  formel_inhalt text,
  formel_stoff text,
  formel_variablen text,
  ergebnis_variable text,
  ergebnis_wert double precision,
  status text,
  ergebnis_variable_einheit text
);

CREATE TABLE ergebnisse.t_ergebnissaetze (
  id serial PRIMARY KEY,
  bezeichnung text,
  datum timestamp DEFAULT now()
);

CREATE TABLE ergebnisse.t_ergebnisse (
  id_ergebnissatz integer,
  id_flaeche integer,
  jahr integer,
  id_var integer,
  wert double precision,
  var_name text,
  bilanz_zeitraum text,
  id_rechenlauf integer,
  id_punktquelle integer,
  flaeche_bezeichnung text
);

-- KKM: Gewässernetz aus Kanten (Segmenten) zwischen Knoten
CREATE TABLE kkm_eingangsdaten.t_knoten (
  id integer PRIMARY KEY,
  name text,
  rechts double precision,
  hoch double precision,
  hoehe double precision,
  koordinatensystem text,
  id_guetemessstelle text,
  id_pegel text,
  id_biologiemessstelle text,
  id_wasserkraftanlage text
);

CREATE TABLE kkm_eingangsdaten.t_kanten (
  id integer PRIMARY KEY,
  name text,
  id_knoten_oberlieger integer,
  id_knoten_unterlieger integer,
  id_analysegebiet integer,
  laenge double precision,
  km_von double precision,
  km_bis double precision,
  art text,
  aus_oder_ueberleitung text,
  id_gewaesser integer,
  id_basisgebiet integer
);

-- Zuordnung der MoRE-Analysegebiete (Flächenanteil) zu den Kanten
CREATE TABLE kkm_eingangsdaten.t_basisgebiete (
  id_kante integer NOT NULL,
  id_flaeche integer NOT NULL,
  anteil double precision NOT NULL DEFAULT 1
);

CREATE TABLE kkm_eingangsdaten.t_variablen_kante (
  id_kante integer NOT NULL,
  var_name text NOT NULL,
  wert double precision,
  id_var integer,
  id_variante integer
);

CREATE TABLE kkm_eingangsdaten.t_variablen_kante_zeit (
  id_kante integer NOT NULL,
  zeit integer NOT NULL,
  var_name text NOT NULL,
  wert double precision,
  id_var integer,
  id_variante integer
);

CREATE TABLE kkm_eingangsdaten.t_variablen_knoten (
  id_knoten integer NOT NULL,
  var_name text NOT NULL,
  wert double precision,
  id_var integer,
  id_variante integer
);

CREATE TABLE kkm_eingangsdaten.t_variablen_knoten_zeit (
  id_knoten integer NOT NULL,
  zeit integer NOT NULL,
  var_name text NOT NULL,
  wert double precision,
  id_var integer,
  id_variante integer
);

CREATE TABLE kkm_metadaten.t_modellkonstanten (
  name text PRIMARY KEY,
  wert double precision,
  id_var integer,
  einheit text
);

-- alle KKM-Variablen und ihre Metadaten je Kante bzw. Knoten, ohne und mit Zeit (kategorie '2' Endergebnis)
CREATE TABLE kkm_metadaten.t_variablen_gesamt (
  id integer PRIMARY KEY,
  name text NOT NULL,
  art integer
);

CREATE TABLE kkm_metadaten.t_variablen_kante (
  id_var integer NOT NULL,
  name text,
  beschreibung text,
  einheit text,
  kategorie text,
  ergebnis_schreiben boolean
);

CREATE TABLE kkm_metadaten.t_variablen_knoten (
  id_var integer NOT NULL,
  name text,
  beschreibung text,
  einheit text,
  kategorie text,
  ergebnis_schreiben boolean
);

CREATE TABLE kkm_metadaten.t_variablen_kante_zeit (
  id_var integer NOT NULL,
  name text,
  beschreibung text,
  einheit text,
  kategorie text,
  ergebnis_schreiben boolean
);

CREATE TABLE kkm_metadaten.t_variablen_knoten_zeit (
  id_var integer NOT NULL,
  name text,
  beschreibung text,
  einheit text,
  kategorie text,
  ergebnis_schreiben boolean
);

CREATE TABLE kkm_metadaten.t_stoffzuordnung (
  stoffgruppe text NOT NULL,
  stoff text NOT NULL
);

CREATE TABLE kkm_metadaten.t_variablenfamilien (
  familie text NOT NULL,
  var_name text NOT NULL,
  stoff text NOT NULL,
  var_suffix text
);

-- KKM-Rechenstapel: wie berechnung.* je Schritt ein Rechenweg aus Rechenschritten, jeder Schritt rechnet eine Formel
CREATE TABLE kkm_berechnung.t_rechenstapel_vwg (
  id serial PRIMARY KEY,
  bezeichnung text NOT NULL,
  id_bilanzgroesse text,
  id_stoffgruppe text,
  zeitbezug text,
  bilanz_zeitraum boolean DEFAULT false,
  erstellt_durch text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

CREATE TABLE kkm_berechnung.t_rechenwege (
  id integer PRIMARY KEY,
  thema text,
  variante text,
  stoffgruppe text,
  topologie_bezug text,
  erstellt_durch text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

CREATE TABLE kkm_berechnung.t_rechenstapel_rechenwege (
  id integer PRIMARY KEY,
  id_rechenstapel integer NOT NULL,
  id_rechenweg integer,
  aktiv boolean DEFAULT true,
  bemerkungen text,
  schritt text,
  id_rechenstapel_als_schritt integer,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

CREATE TABLE kkm_berechnung.t_formeln (
  id integer PRIMARY KEY,
  name text,
  variante text,
  formel_inhalt text NOT NULL,
  ergebnis_variable text NOT NULL,
  zeiteinheit text,
  variablenfamilien boolean DEFAULT false
);

CREATE TABLE kkm_berechnung.t_rechenschritte (
  id integer PRIMARY KEY,
  id_rechenweg integer NOT NULL,
  id_formelinhalt integer NOT NULL,
  aktiv boolean DEFAULT true,
  bemerkungen text,
  schritt text NOT NULL,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am timestamp
);

-- KKM-Szenarien: Werte, die für ein Szenario an die Stelle der Eingangsdaten treten
CREATE TABLE kkm_szenarien.t_szenario_werte (
  szenario_art integer NOT NULL,
  szenario_name text NOT NULL,
  objekt_typ integer NOT NULL,
  id_objekt integer NOT NULL,
  zeit integer,
  var_name text NOT NULL,
  wert double precision
);

CREATE VIEW kkm_szenarien.v_szenarien AS SELECT w.* FROM kkm_szenarien.t_szenario_werte w;

CREATE TABLE kkm_szenarien.t_szenarien (
  id integer PRIMARY KEY,
  name text NOT NULL,
  bearbeiter text,
  erstellt_am date,
  bemerkungen text,
  art integer NOT NULL,
  id_quelle integer,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am date
);

CREATE TABLE kkm_szenarien.t_massnahmen_referenzen (
  id integer PRIMARY KEY,
  id_massnahme integer,
  id_szenario integer NOT NULL,
  nummer integer,
  bemerkungen text,
  angelegt_durch_anwender text,
  angelegt_durch_institut text,
  angelegt_am date
);

-- KKM-Ergebnisse
CREATE TABLE kkm_ergebnisse.t_abfluss_baum (
  id_kante integer,
  schritt integer
);

CREATE TABLE kkm_ergebnisse.t_kanten_abfrage (
  id_sitzung text,
  schritt integer,
  id_kante integer,
  id_knoten_oberlieger integer,
  id_knoten_unterlieger integer
);

CREATE TABLE kkm_ergebnisse.t_rechenlaeufe (
  id serial PRIMARY KEY,
  rechenstapel text,
  szenario text,
  zeit_von integer,
  zeit_bis integer,
  eintraege_ergebnissatz integer,
  eintraege_rechenlauf integer,
  datum timestamp,
  fehler bigint,
  warnungen bigint,
  dauer_sekunden double precision
);

CREATE TABLE kkm_ergebnisse.t_rechenlauf_ergebnisse (
  id bigserial,
  id_rechenlauf bigint NOT NULL,
  objekt_typ integer NOT NULL,
  objekt_id bigint NOT NULL,
  zeit integer NOT NULL,
  var_name text NOT NULL,
  var_wert double precision,
  stoff text,
  id_var integer,
  einheit text,
  beschreibung text,
  kategorie text
);

CREATE TABLE kkm_ergebnisse.t_protokoll_details (
  id_rechenlauf bigint,
  schritt integer,
  objekt_typ integer,
  objekt_id bigint,
  zeit integer,
  rechenweg_thema text,
  rechenweg_variante text,
  rechenweg_stoffgruppe text,
  formel_stoff text,
  formel_id bigint,
  formel_name text,
  formel_variante text,
  formel_inhalt text,
  formel_variablen text,
  ergebnis_variable text,
  ergebnis_wert double precision,
  ergebnis_variable_einheit text,
  status text,
  status_text text
);

-- KKM-Ergebnissätze (objekt_typ als Text: Gewässerknoten oder Gewässersegment)
CREATE TABLE kkm_ergebnisse.t_ergebnissaetze (
  id serial PRIMARY KEY,
  bezeichnung text,
  datum timestamp DEFAULT now()
);

CREATE TABLE kkm_ergebnisse.t_ergebnisse (
  id_ergebnissatz integer,
  id_rechenlauf integer,
  id_var integer,
  var_name text,
  objekt_id bigint,
  objekt_typ text,
  zeit integer,
  wert double precision
);

-- Zeitbezug als Text: Jahr (2020) oder Jahr-Monat (202003 wird 2020-03)
CREATE FUNCTION public.more_zeit_text(zeit integer) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT CASE WHEN zeit > 9999 THEN (zeit / 100)::text || '-' || lpad((zeit % 100)::text, 2, '0') ELSE zeit::text END $$;

-- Auswahlfelder (Schlüssel/Wert je Thema)
CREATE TABLE metadaten.t_auswahlfelder (
  thema text NOT NULL,
  schluessel text NOT NULL,
  wert text
);

-- Immissionsmodul: Gütemessstellen mit ihren Abflusspegeln, Abfluss- und Gütemessungen, Rechenläufe der Frachtberechnung
CREATE TABLE immissionsmodul.t_guetemessstellen_abflusspegel (
  lawa_nr_guetemessstelle text NOT NULL,
  id_abflusspegel text NOT NULL,
  umrechnungsfaktor double precision
);

CREATE TABLE immissionsmodul.t_abflussmessungen (
  id_abflusspegel text NOT NULL,
  datum date NOT NULL,
  abfluss double precision,
  bemerkungen text,
  messung_verwenden boolean DEFAULT true
);

CREATE TABLE immissionsmodul.t_guetemessungen_stoffe (
  id integer PRIMARY KEY,
  stoffname text NOT NULL
);

CREATE TABLE immissionsmodul.t_guetemessungen (
  lawa_nr_guetemessstelle text NOT NULL,
  id_stoff integer NOT NULL,
  datum date NOT NULL,
  messwert double precision,
  probenart text,
  beprobungsart text,
  bestimmungsgrenze double precision DEFAULT 0,
  bezug_bg boolean DEFAULT false,
  einheit text,
  mischprobendauer integer,
  messung_verwenden boolean DEFAULT true
);

CREATE TABLE immissionsmodul.t_rechenlaeufe (
  id serial PRIMARY KEY,
  datum timestamp,
  anwender text,
  anzahl_guetemessstellen integer,
  jahre text,
  stoffe text,
  anzahl_fehler integer,
  rechenzeit integer
);

CREATE TABLE immissionsmodul.t_rechenlauf_ergebnisse (
  id_rechenlauf integer,
  lawa_nr_guetemessstelle text,
  jahr integer,
  stoff text,
  anzahl_messungen integer,
  probe text,
  mq_jahr double precision,
  fracht double precision
);

CREATE TABLE immissionsmodul.t_rechenlauf_meldungen (
  id_rechenlauf integer,
  lawa_nr_guetemessstelle text,
  stoff text,
  datum timestamp,
  meldung text
);

-- Varianten der Variablen (Import: Name/Nummer; SQLite-Export: Trigger beim Löschen und Umnummerieren), Modellkonstanten
-- und Maßnahmenwirkungen des KKM (Trigger des SQLite-Exports)
CREATE TABLE metadaten.t_variablen_varianten (
  id_var integer NOT NULL,
  nummer integer NOT NULL
);

CREATE TABLE kkm_metadaten.t_variablen_varianten (
  id_var integer NOT NULL,
  nummer integer NOT NULL
);

CREATE TABLE kkm_eingangsdaten.t_modellkonstanten (
  id_var integer NOT NULL,
  id_variante integer NOT NULL DEFAULT 1,
  wert double precision
);

CREATE TABLE kkm_szenarien.t_massnahmen_wirkungen (
  id integer PRIMARY KEY,
  id_var integer,
  variablen_name text
);
