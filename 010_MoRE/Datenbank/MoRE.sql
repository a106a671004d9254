-- Hilfsdatenbank MoRE.mdb (liegt neben MoRE.dll): Tabelle T_SQL mit den SQL-Texten, die Datenimport und Rechenkern
-- über GibParSQL lesen (Spalte SQL für PostgreSQL, SQL_SQLite für die alte SQLite-Fassung).
-- Beim Bauen über den Access-Ersatz (JetOleDb) zur Datei MoRE.mdb gemacht (Anweisungen enden mit Semikolon, Kommentare ohne).

CREATE TABLE T_SQL (
  Name TEXT(255) PRIMARY KEY,
  `SQL` MEMO,
  SQL_SQLite MEMO,
  Bemerkungen MEMO
);

-- Datenimport: Staging-Tabellen (t_temp_datenimport*) löschen und anlegen, Spalten wie die INSERTs des Imports
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Tabelle löschen', 'DROP TABLE IF EXISTS t_temp_datenimport', 'DROP TABLE IF EXISTS t_temp_datenimport');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Analysegebiete löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_flaechen', 'DROP TABLE IF EXISTS t_temp_datenimport_flaechen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Punktquellen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_punktquellen', 'DROP TABLE IF EXISTS t_temp_datenimport_punktquellen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Abflussmessungen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_abflussmessungen', 'DROP TABLE IF EXISTS t_temp_datenimport_abflussmessungen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Abflusspegel löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_abflusspegel', 'DROP TABLE IF EXISTS t_temp_datenimport_abflusspegel');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Gütemessstellen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_guetemessstellen', 'DROP TABLE IF EXISTS t_temp_datenimport_guetemessstellen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Gütemessungen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_guetemessungen', 'DROP TABLE IF EXISTS t_temp_datenimport_guetemessungen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Knoten löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_knoten', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_knoten');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Basisgebiete löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_basisgebiete', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_basisgebiete');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Biologiemessstellen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_biologiemessstellen', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_biologiemessstellen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Gewässer löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_gewaesser', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_gewaesser');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Wasserkraftanlagen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_wasserkraftanlagen', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_wasserkraftanlagen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Querbauwerke löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_querbauwerke', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_querbauwerke');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Kanten löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_kanten', 'DROP TABLE IF EXISTS t_temp_datenimport_kkm_kanten');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten Modellkonstanten löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_modellkonstanten', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_modellkonstanten');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten Analysegebietsvariablen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_analysegebietsvariablen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_analysegebietsvariablen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten zeitbezogene Analysegebietsvariablen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_zeitbezogene_auvariablen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_zeitbezogene_auvariablen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten Punktquellenvariablen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_punktvariablen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_punktvariablen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten zeitbezogene Punktquellenvariablen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_zeitbezogene_psvariablen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_zeitbezogene_psvariablen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten Gewässerknotenvariablen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_gewaesserknotenvariablen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_gewaesserknotenvariablen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten zeitbezogene Gewässerknotenvariablen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_zeitbezogene_gkvariablen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_zeitbezogene_gkvariablen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten Gewässerkantenvariablen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_gewaessersegmentvariablen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_gewaessersegmentvariablen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten zeitbezogene Gewässerkantenvariablen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_zeitbezogene_gsvariablen', 'DROP TABLE IF EXISTS t_temp_datenimport_metadaten_zeitbezogene_gsvariablen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Gewässermessstellen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_gewaessermessstellen', 'DROP TABLE IF EXISTS t_temp_datenimport_gewaessermessstellen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Regenwasserbehandlungsanlagen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_regenwasserbehandlungsanlagen', 'DROP TABLE IF EXISTS t_temp_datenimport_regenwasserbehandlungsanlagen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Kläranlagen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_klaeranlagen', 'DROP TABLE IF EXISTS t_temp_datenimport_klaeranlagen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Probenahmestellen löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_probenahmestellen', 'DROP TABLE IF EXISTS t_temp_datenimport_probenahmestellen');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Proben löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_proben', 'DROP TABLE IF EXISTS t_temp_datenimport_proben');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Messdaten löschen', 'DROP TABLE IF EXISTS t_temp_datenimport_messdaten', 'DROP TABLE IF EXISTS t_temp_datenimport_messdaten');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Tabelle erzeugen', 'CREATE TABLE t_temp_datenimport (
  id_var text,
  id_variante text,
  id_flaeche text,
  jahr text,
  wert double precision,
  herkunft text,
  datum text
)', 'CREATE TABLE t_temp_datenimport (
  id_var text,
  id_variante text,
  id_flaeche text,
  jahr text,
  wert double precision,
  herkunft text,
  datum text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Analysegebiete erzeugen', 'CREATE TABLE t_temp_datenimport_flaechen (
  id integer,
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
  bemerkungen text
)', 'CREATE TABLE t_temp_datenimport_flaechen (
  id integer,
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
  bemerkungen text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Punktquellen erzeugen', 'CREATE TABLE t_temp_datenimport_punktquellen (
  id_punktquelle integer,
  anlage_id text,
  anlage_id_art text,
  id_analysegebiet text,
  typ text,
  name text,
  beschreibung text,
  gueltigkeit text,
  branchengruppe text,
  haupttaetigkeit text,
  nebentaetigkeit text,
  haupttaetigkeitsnummer text,
  datum_fertigstellung text,
  datum_schliessung text,
  hochwert text,
  rechtswert text,
  koordinatensystem text,
  einleitstelle_id text,
  einleitstelle_art text,
  einleitstelle_name text,
  einleitstelle_rechtswert text,
  einleitstelle_hochwert text,
  einleitstelle_koordinatensystem text,
  herkunft text,
  bemerkungen text,
  id_knoten text
)', 'CREATE TABLE t_temp_datenimport_punktquellen (
  id_punktquelle integer,
  anlage_id text,
  anlage_id_art text,
  id_analysegebiet text,
  typ text,
  name text,
  beschreibung text,
  gueltigkeit text,
  branchengruppe text,
  haupttaetigkeit text,
  nebentaetigkeit text,
  haupttaetigkeitsnummer text,
  datum_fertigstellung text,
  datum_schliessung text,
  hochwert text,
  rechtswert text,
  koordinatensystem text,
  einleitstelle_id text,
  einleitstelle_art text,
  einleitstelle_name text,
  einleitstelle_rechtswert text,
  einleitstelle_hochwert text,
  einleitstelle_koordinatensystem text,
  herkunft text,
  bemerkungen text,
  id_knoten text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Abflussmessungen erzeugen', 'CREATE TABLE t_temp_datenimport_abflussmessungen (
  id_abflusspegel text,
  datum text,
  abfluss double precision,
  bemerkungen text,
  messung_verwenden text
)', 'CREATE TABLE t_temp_datenimport_abflussmessungen (
  id_abflusspegel text,
  datum text,
  abfluss double precision,
  bemerkungen text,
  messung_verwenden text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Abflusspegel erzeugen', 'CREATE TABLE t_temp_datenimport_abflusspegel (
  id integer,
  kalibrierpegel_wasserbilanz text,
  validierpegel_wasserbilanz text,
  pegelname text,
  gewaesser text,
  stromgebiet text,
  id_analysegebiet text,
  rechtswert text,
  hochwert text,
  koordinatensystem text,
  land text,
  bundesland text,
  kreis text,
  gemeinde text,
  pegelnullpunkt text,
  flaeche_einzugsgebiet text,
  flusskilometrierung text,
  lage_im_querschnitt text,
  gewaesserbreite text,
  pegelbetreiber text,
  datenlieferant text,
  messnetz_kategorie text,
  messstellen_nummer text,
  pegel_nummer text,
  gewaesser_kennnummer text,
  inbetriebnahme text,
  ausserbetriebnahme text,
  bemerkungen text,
  verwendung text,
  guete_bezugspegel text,
  datenbezugsvereinbarung text,
  id_knoten text
)', 'CREATE TABLE t_temp_datenimport_abflusspegel (
  id integer,
  kalibrierpegel_wasserbilanz text,
  validierpegel_wasserbilanz text,
  pegelname text,
  gewaesser text,
  stromgebiet text,
  id_analysegebiet text,
  rechtswert text,
  hochwert text,
  koordinatensystem text,
  land text,
  bundesland text,
  kreis text,
  gemeinde text,
  pegelnullpunkt text,
  flaeche_einzugsgebiet text,
  flusskilometrierung text,
  lage_im_querschnitt text,
  gewaesserbreite text,
  pegelbetreiber text,
  datenlieferant text,
  messnetz_kategorie text,
  messstellen_nummer text,
  pegel_nummer text,
  gewaesser_kennnummer text,
  inbetriebnahme text,
  ausserbetriebnahme text,
  bemerkungen text,
  verwendung text,
  guete_bezugspegel text,
  datenbezugsvereinbarung text,
  id_knoten text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Gütemessstellen erzeugen', 'CREATE TABLE t_temp_datenimport_guetemessstellen (
  lawa_nr text,
  lawa_messstelle boolean,
  landesnummer text,
  gewaessername text,
  messstellenname text,
  flaeche_einzugsgebiet text,
  rechtswert text,
  hochwert text,
  koordinatensystem text,
  bemerkungen text,
  bemerkung_bezugsabflusspegel text,
  id_analysegebiet text,
  faktor_analysegebiet double precision,
  id_knoten text
)', 'CREATE TABLE t_temp_datenimport_guetemessstellen (
  lawa_nr text,
  lawa_messstelle boolean,
  landesnummer text,
  gewaessername text,
  messstellenname text,
  flaeche_einzugsgebiet text,
  rechtswert text,
  hochwert text,
  koordinatensystem text,
  bemerkungen text,
  bemerkung_bezugsabflusspegel text,
  id_analysegebiet text,
  faktor_analysegebiet double precision,
  id_knoten text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Gütemessungen erzeugen', 'CREATE TABLE t_temp_datenimport_guetemessungen (
  lawa_nr_guetemessstelle text,
  stoff text,
  datum text,
  messwert text,
  probenart text,
  beprobungsart text,
  bestimmungsgrenze text,
  bezug_bg text,
  einheit text,
  mischprobendauer text,
  messung_verwenden text
)', 'CREATE TABLE t_temp_datenimport_guetemessungen (
  lawa_nr_guetemessstelle text,
  stoff text,
  datum text,
  messwert text,
  probenart text,
  beprobungsart text,
  bestimmungsgrenze text,
  bezug_bg text,
  einheit text,
  mischprobendauer text,
  messung_verwenden text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Knoten erzeugen', 'CREATE TABLE t_temp_datenimport_kkm_knoten (
  id integer,
  rechts text,
  hoch text,
  hoehe double precision,
  koordinatensystem text,
  id_guetemessstelle text,
  id_pegel text,
  id_biologiemessstelle text,
  id_wasserkraftanlage text
)', 'CREATE TABLE t_temp_datenimport_kkm_knoten (
  id integer,
  rechts text,
  hoch text,
  hoehe double precision,
  koordinatensystem text,
  id_guetemessstelle text,
  id_pegel text,
  id_biologiemessstelle text,
  id_wasserkraftanlage text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Basisgebiete erzeugen', 'CREATE TABLE t_temp_datenimport_kkm_basisgebiete (
  id integer,
  fgkz text,
  name text,
  typ text,
  flaeche double precision
)', 'CREATE TABLE t_temp_datenimport_kkm_basisgebiete (
  id integer,
  fgkz text,
  name text,
  typ text,
  flaeche double precision
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Biologiemessstellen erzeugen', 'CREATE TABLE t_temp_datenimport_kkm_biologiemessstellen (
  id integer,
  name text,
  makrophyten_phytobenthos text,
  makrozoobenthos text,
  phytoplankton text,
  fische text,
  id_knoten text
)', 'CREATE TABLE t_temp_datenimport_kkm_biologiemessstellen (
  id integer,
  name text,
  makrophyten_phytobenthos text,
  makrozoobenthos text,
  phytoplankton text,
  fische text,
  id_knoten text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Gewässer erzeugen', 'CREATE TABLE t_temp_datenimport_kkm_gewaesser (
  id integer,
  name text,
  name_alternativ text,
  gkz text,
  laenge text,
  stationierung_vorfluter text,
  id_vorfluter text
)', 'CREATE TABLE t_temp_datenimport_kkm_gewaesser (
  id integer,
  name text,
  name_alternativ text,
  gkz text,
  laenge text,
  stationierung_vorfluter text,
  id_vorfluter text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Wasserkraftanlagen erzeugen', 'CREATE TABLE t_temp_datenimport_kkm_wasserkraftanlagen (
  id integer,
  name text,
  typ text,
  stauhoehe text,
  id_knoten text
)', 'CREATE TABLE t_temp_datenimport_kkm_wasserkraftanlagen (
  id integer,
  name text,
  typ text,
  stauhoehe text,
  id_knoten text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Querbauwerke erzeugen', 'CREATE TABLE t_temp_datenimport_kkm_querbauwerke (
  id integer,
  name text,
  typ text,
  rechts text,
  hoch text,
  koordinatensystem text,
  id_kante text
)', 'CREATE TABLE t_temp_datenimport_kkm_querbauwerke (
  id integer,
  name text,
  typ text,
  rechts text,
  hoch text,
  koordinatensystem text,
  id_kante text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Kanten erzeugen', 'CREATE TABLE t_temp_datenimport_kkm_kanten (
  id integer,
  laenge text,
  km_von double precision,
  km_bis double precision,
  art text,
  aus_oder_ueberleitung text,
  id_knoten_oberlieger bigint,
  id_knoten_unterlieger bigint,
  id_gewaesser bigint,
  id_basisgebiet bigint,
  id_analysegebiet text
)', 'CREATE TABLE t_temp_datenimport_kkm_kanten (
  id integer,
  laenge text,
  km_von double precision,
  km_bis double precision,
  art text,
  aus_oder_ueberleitung text,
  id_knoten_oberlieger bigint,
  id_knoten_unterlieger bigint,
  id_gewaesser bigint,
  id_basisgebiet bigint,
  id_analysegebiet text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten Modellkonstanten erzeugen', 'CREATE TABLE t_temp_datenimport_metadaten_modellkonstanten (
  name text,
  familie text,
  stoffgruppe text,
  stoff text,
  beschreibung text,
  einheit text,
  messgroesse text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)', 'CREATE TABLE t_temp_datenimport_metadaten_modellkonstanten (
  name text,
  familie text,
  stoffgruppe text,
  stoff text,
  beschreibung text,
  einheit text,
  messgroesse text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten Analysegebietsvariablen erzeugen', 'CREATE TABLE t_temp_datenimport_metadaten_analysegebietsvariablen (
  name text,
  familie text,
  stoffgruppe text,
  stoff text,
  beschreibung text,
  einheit text,
  messgroesse text,
  bemerkungen text,
  bilanzgroesse text,
  spezifikation text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)', 'CREATE TABLE t_temp_datenimport_metadaten_analysegebietsvariablen (
  name text,
  familie text,
  stoffgruppe text,
  stoff text,
  beschreibung text,
  einheit text,
  messgroesse text,
  bemerkungen text,
  bilanzgroesse text,
  spezifikation text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten zeitbezogene Analysegebietsvariablen erzeugen', 'CREATE TABLE t_temp_datenimport_metadaten_zeitbezogene_auvariablen (
  name text,
  familie text,
  stoffgruppe text,
  stoff text,
  beschreibung text,
  einheit text,
  messgroesse text,
  bilanz_zeitraum text,
  kategorie text,
  ausgabe text,
  bemerkungen text,
  bilanzgroesse text,
  spezifikation text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)', 'CREATE TABLE t_temp_datenimport_metadaten_zeitbezogene_auvariablen (
  name text,
  familie text,
  stoffgruppe text,
  stoff text,
  beschreibung text,
  einheit text,
  messgroesse text,
  bilanz_zeitraum text,
  kategorie text,
  ausgabe text,
  bemerkungen text,
  bilanzgroesse text,
  spezifikation text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten Punktquellenvariablen erzeugen', 'CREATE TABLE t_temp_datenimport_metadaten_punktvariablen (
  name text,
  familie text,
  punktquellentyp text,
  stoffgruppe text,
  stoff text,
  beschreibung text,
  einheit text,
  messgroesse text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)', 'CREATE TABLE t_temp_datenimport_metadaten_punktvariablen (
  name text,
  familie text,
  punktquellentyp text,
  stoffgruppe text,
  stoff text,
  beschreibung text,
  einheit text,
  messgroesse text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten zeitbezogene Punktquellenvariablen erzeugen', 'CREATE TABLE t_temp_datenimport_metadaten_zeitbezogene_psvariablen (
  name text,
  familie text,
  punktquellentyp text,
  stoffgruppe text,
  stoff text,
  beschreibung text,
  einheit text,
  bilanz_zeitraum text,
  kategorie text,
  messgroesse text,
  ausgabe text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)', 'CREATE TABLE t_temp_datenimport_metadaten_zeitbezogene_psvariablen (
  name text,
  familie text,
  punktquellentyp text,
  stoffgruppe text,
  stoff text,
  beschreibung text,
  einheit text,
  bilanz_zeitraum text,
  kategorie text,
  messgroesse text,
  ausgabe text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten Gewässerknotenvariablen erzeugen', 'CREATE TABLE t_temp_datenimport_metadaten_gewaesserknotenvariablen (
  name text,
  familie text,
  stoffgruppe text,
  stoff text,
  beschreibung text,
  einheit text,
  messgroesse text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)', 'CREATE TABLE t_temp_datenimport_metadaten_gewaesserknotenvariablen (
  name text,
  familie text,
  stoffgruppe text,
  stoff text,
  beschreibung text,
  einheit text,
  messgroesse text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten zeitbezogene Gewässerknotenvariablen erzeugen', 'CREATE TABLE t_temp_datenimport_metadaten_zeitbezogene_gkvariablen (
  name text,
  familie text,
  beschreibung text,
  zeiteinheit text,
  einheit text,
  kategorie text,
  ausgabe text,
  messgroesse text,
  stoffgruppe text,
  stoff text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)', 'CREATE TABLE t_temp_datenimport_metadaten_zeitbezogene_gkvariablen (
  name text,
  familie text,
  beschreibung text,
  zeiteinheit text,
  einheit text,
  kategorie text,
  ausgabe text,
  messgroesse text,
  stoffgruppe text,
  stoff text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten Gewässerkantenvariablen erzeugen', 'CREATE TABLE t_temp_datenimport_metadaten_gewaessersegmentvariablen (
  name text,
  familie text,
  beschreibung text,
  einheit text,
  messgroesse text,
  stoffgruppe text,
  stoff text,
  bilanzgroesse text,
  spezifikation text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)', 'CREATE TABLE t_temp_datenimport_metadaten_gewaessersegmentvariablen (
  name text,
  familie text,
  beschreibung text,
  einheit text,
  messgroesse text,
  stoffgruppe text,
  stoff text,
  bilanzgroesse text,
  spezifikation text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Metadaten zeitbezogene Gewässerkantenvariablen erzeugen', 'CREATE TABLE t_temp_datenimport_metadaten_zeitbezogene_gsvariablen (
  name text,
  familie text,
  beschreibung text,
  zeiteinheit text,
  einheit text,
  kategorie text,
  ausgabe text,
  messgroesse text,
  stoffgruppe text,
  stoff text,
  bilanzgroesse text,
  spezifikation text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)', 'CREATE TABLE t_temp_datenimport_metadaten_zeitbezogene_gsvariablen (
  name text,
  familie text,
  beschreibung text,
  zeiteinheit text,
  einheit text,
  kategorie text,
  ausgabe text,
  messgroesse text,
  stoffgruppe text,
  stoff text,
  bilanzgroesse text,
  spezifikation text,
  bemerkungen text,
  beschreibung_basisvariante text,
  datenquelle_basisvariante text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Gewässermessstellen erzeugen', 'CREATE TABLE t_temp_datenimport_gewaessermessstellen (
  id integer,
  name text,
  gewaessername text,
  gewaesserkennzahl text,
  geog_laenge text,
  geog_breite text,
  koordinatensystem text,
  ort text,
  bundesland text,
  mittlerer_wasserstand_m text,
  mq_m3 text,
  herkunft_kennwerte text,
  einzugsgebiet_ha text,
  betreiber text,
  messstellenausruestung text,
  bemerkungen text
)', 'CREATE TABLE t_temp_datenimport_gewaessermessstellen (
  id integer,
  name text,
  gewaessername text,
  gewaesserkennzahl text,
  geog_laenge text,
  geog_breite text,
  koordinatensystem text,
  ort text,
  bundesland text,
  mittlerer_wasserstand_m text,
  mq_m3 text,
  herkunft_kennwerte text,
  einzugsgebiet_ha text,
  betreiber text,
  messstellenausruestung text,
  bemerkungen text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Regenwasserbehandlungsanlagen erzeugen', 'CREATE TABLE t_temp_datenimport_regenwasserbehandlungsanlagen (
  id integer,
  name text,
  gewaesserkennzahl text,
  id_klaeranlage text,
  geog_laenge text,
  geog_breite text,
  koordinatensystem text,
  ort text,
  bundesland text,
  typ text,
  beckenvolumen_m3 text,
  angeschlossene_versiegelte_flaeche_ha text,
  drosselabfluss_ls text,
  betreiber text,
  messstellenausruestung text,
  bemerkungen text
)', 'CREATE TABLE t_temp_datenimport_regenwasserbehandlungsanlagen (
  id integer,
  name text,
  gewaesserkennzahl text,
  id_klaeranlage text,
  geog_laenge text,
  geog_breite text,
  koordinatensystem text,
  ort text,
  bundesland text,
  typ text,
  beckenvolumen_m3 text,
  angeschlossene_versiegelte_flaeche_ha text,
  drosselabfluss_ls text,
  betreiber text,
  messstellenausruestung text,
  bemerkungen text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Kläranlagen erzeugen', 'CREATE TABLE t_temp_datenimport_klaeranlagen (
  id integer,
  name text,
  id_klaeranlage text,
  geog_laenge text,
  geog_breite text,
  koordinatensystem text,
  ort text,
  bundesland text,
  system text,
  einleitgewaesser text,
  einwohner_angeschlossen text,
  einwohner_ausbaugroesse text,
  groessenklasse text,
  jahresabwassermenge_m3 text,
  jahresschmutzwasserfracht_m3 text,
  fremdwasseranteil_prozentual text,
  flaechenanteil_mischsystem_prozentual text,
  besondere_industrielle_einleiter text,
  bemerkungen text
)', 'CREATE TABLE t_temp_datenimport_klaeranlagen (
  id integer,
  name text,
  id_klaeranlage text,
  geog_laenge text,
  geog_breite text,
  koordinatensystem text,
  ort text,
  bundesland text,
  system text,
  einleitgewaesser text,
  einwohner_angeschlossen text,
  einwohner_ausbaugroesse text,
  groessenklasse text,
  jahresabwassermenge_m3 text,
  jahresschmutzwasserfracht_m3 text,
  fremdwasseranteil_prozentual text,
  flaechenanteil_mischsystem_prozentual text,
  besondere_industrielle_einleiter text,
  bemerkungen text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Probenahmestellen erzeugen', 'CREATE TABLE t_temp_datenimport_probenahmestellen (
  id integer,
  name text,
  id_ort text,
  geog_laenge text,
  geog_breite text,
  koordinatensystem text,
  bemerkungen text
)', 'CREATE TABLE t_temp_datenimport_probenahmestellen (
  id integer,
  name text,
  id_ort text,
  geog_laenge text,
  geog_breite text,
  koordinatensystem text,
  bemerkungen text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Proben erzeugen', 'CREATE TABLE t_temp_datenimport_proben (
  id integer,
  projektkuerzel text,
  id_probenahmestelle text,
  probenahmedatum text,
  probevolumen text,
  probevolumeneinheit text,
  teilprobe_von text,
  probenahmetechnik text,
  probenahmeart text,
  probeart text,
  probenart_spezifisch text,
  probenmatrix text,
  ereignisbeginn text,
  ereignisende text,
  ereignisdauer text,
  ereignisdauereinheit text,
  ereignisvolumen text,
  ereignisvolumeneinheit text,
  labor text,
  labornummer text,
  abflusssituation text,
  probenahmeuhrzeit text,
  komponente text,
  maximaler_abfluss_m3s text,
  mittlerer_abfluss_m3s text,
  fuellstand_cm text,
  tankvolumen text,
  tankvolumeneinheit text,
  bemerkungen text
)', 'CREATE TABLE t_temp_datenimport_proben (
  id integer,
  projektkuerzel text,
  id_probenahmestelle text,
  probenahmedatum text,
  probevolumen text,
  probevolumeneinheit text,
  teilprobe_von text,
  probenahmetechnik text,
  probenahmeart text,
  probeart text,
  probenart_spezifisch text,
  probenmatrix text,
  ereignisbeginn text,
  ereignisende text,
  ereignisdauer text,
  ereignisdauereinheit text,
  ereignisvolumen text,
  ereignisvolumeneinheit text,
  labor text,
  labornummer text,
  abflusssituation text,
  probenahmeuhrzeit text,
  komponente text,
  maximaler_abfluss_m3s text,
  mittlerer_abfluss_m3s text,
  fuellstand_cm text,
  tankvolumen text,
  tankvolumeneinheit text,
  bemerkungen text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Messdaten erzeugen', 'CREATE TABLE t_temp_datenimport_messdaten (
  id_probe text,
  parameter text,
  wert double precision,
  einheit text,
  unterhalb_bestimmungsgrenze text,
  bestimmungsgrenze text,
  nachweisgrenze text,
  bemerkungen text
)', 'CREATE TABLE t_temp_datenimport_messdaten (
  id_probe text,
  parameter text,
  wert double precision,
  einheit text,
  unterhalb_bestimmungsgrenze text,
  bestimmungsgrenze text,
  nachweisgrenze text,
  bemerkungen text
)');
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Datenimport > Temp-Tabellen analysieren', 'ANALYZE', 'ANALYZE');

-- Rechenkern: Rechenstapel, Formeln, Metadaten und Eingangsdaten lesen, Protokoll und Ergebnisse schreiben
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Rechenwege nach Rechenstapel', 'SELECT rr.id_rechenweg, rr.id_rechenstapel_als_schritt, COALESCE(rw.thema, rr.schritt) AS thema, COALESCE(rw.stoffgruppe, '''') AS stoffgruppe, COALESCE(rw.variante, '''') AS variante
FROM berechnung.t_rechenstapel_rechenwege rr JOIN berechnung.t_rechenstapel_vwg rs ON rs.id = rr.id_rechenstapel LEFT JOIN berechnung.t_rechenwege rw ON rw.id = rr.id_rechenweg
WHERE rs.bezeichnung = ''^Rechenstapel'' AND COALESCE(rr.aktiv, true)
ORDER BY rr.schritt, rr.id', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Rechenwege nach RechenstapelId', 'SELECT rr.id_rechenweg, rr.id_rechenstapel_als_schritt, COALESCE(rw.thema, rr.schritt) AS thema, COALESCE(rw.stoffgruppe, '''') AS stoffgruppe, COALESCE(rw.variante, '''') AS variante
FROM berechnung.t_rechenstapel_rechenwege rr LEFT JOIN berechnung.t_rechenwege rw ON rw.id = rr.id_rechenweg
WHERE rr.id_rechenstapel = ^RechenstapelId AND COALESCE(rr.aktiv, true)
ORDER BY rr.schritt, rr.id', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Rechenschritte nach Rechenwegen', 'SELECT id_rechenweg, id_formelinhalt, schritt FROM berechnung.t_rechenschritte WHERE id_rechenweg IN (^RechenwegIds) AND COALESCE(aktiv, true) ORDER BY schritt', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Formeln nach Rechenwegen', 'SELECT f.id, COALESCE(f.titel, f.ergebnis_variable) AS titel, f.formel, COALESCE(f.variante, '''') AS variante, f.ergebnis_variable AS ergebnisvariable,
  vg.art AS artergebvar, COALESCE(vg.punktquellentyp, 0) AS artpunktquelle
FROM berechnung.t_formeln f JOIN metadaten.t_variablen_gesamt vg ON vg.name = f.ergebnis_variable
WHERE f.id IN (SELECT id_formelinhalt FROM berechnung.t_rechenschritte WHERE id_rechenweg IN (^RechenwegIds) AND COALESCE(aktiv, true))', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Variablenfamilen lesen', 'SELECT familie, stoff AS stoff_lang, name FROM metadaten.t_variablen_gesamt WHERE familie IS NOT NULL AND stoff IS NOT NULL ORDER BY familie, stoff', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Variablennamen aus Metadaten', 'SELECT name, COALESCE(einheit, '''') AS einheit FROM metadaten.t_variablen_gesamt ORDER BY name', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('zeitabhängige Variablen ohne Stoffbezug', 'SELECT name FROM metadaten.t_variablen_gesamt WHERE art IN (3, 5) AND stoff IS NULL ORDER BY name', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Variablen > Metadaten > lesen', 'SELECT name, COALESCE(beschreibung, '''') AS beschreibung, COALESCE(einheit, '''') AS iwg_einheit, id AS id_var, COALESCE(kategorie, '''') AS iwg_kategorie, ergebnis_schreiben FROM metadaten.t_variablen_gesamt', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Stoffgruppen lesen', 'SELECT stoffgruppe, stoff_lang FROM metadaten.t_stoffzuordnung ORDER BY stoffgruppe, stoff_lang', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Eingangsdaten lesen >  Modellkonstanten', 'SELECT vg.name AS "Name", mk.wert AS "Wert" FROM eingangsdaten.t_modellkonstanten mk JOIN metadaten.t_variablen_gesamt vg ON vg.id = mk.id_var WHERE mk.id_variante = :id_variante', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Eingangsdaten Flächen lesen >  ganzes Jahr', 'SELECT v.id_flaeche, vg.name AS "Name", v.wert AS "Wert"
FROM eingangsdaten.t_variablen_flaeche v JOIN metadaten.t_variablen_gesamt vg ON vg.id = v.id_var
WHERE v.id_variante = :id_variante
UNION ALL
SELECT v.id_flaeche, vg.name, v.wert
FROM eingangsdaten.t_variablen_flaeche_zeit v JOIN metadaten.t_variablen_gesamt vg ON vg.id = v.id_var
WHERE v.id_variante = :id_variante AND v.jahr = :jahr
ORDER BY 1', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Eingangsdaten Flächen lesen >  ganzes Jahr > Flächen', 'SELECT v.id_flaeche, vg.name AS "Name", v.wert AS "Wert"
FROM eingangsdaten.t_variablen_flaeche v JOIN metadaten.t_variablen_gesamt vg ON vg.id = v.id_var
WHERE v.id_variante = :id_variante AND v.id_flaeche IN (:flaechen_ids)
UNION ALL
SELECT v.id_flaeche, vg.name, v.wert
FROM eingangsdaten.t_variablen_flaeche_zeit v JOIN metadaten.t_variablen_gesamt vg ON vg.id = v.id_var
WHERE v.id_variante = :id_variante AND v.jahr = :jahr AND v.id_flaeche IN (:flaechen_ids)
ORDER BY 1', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Eingangsdaten Punktquellen lesen >  ganzes Jahr', 'SELECT p.id_punktquelle, vg.name AS "Name", v.wert AS "Wert"
FROM eingangsdaten.t_variablen_punktquelle v JOIN eingangsdaten.t_punktquellen p ON p.id_punktquelle = v.id_punktquelle
JOIN metadaten.t_variablen_gesamt vg ON vg.id = v.id_var
WHERE v.id_variante = :id_variante
UNION ALL
SELECT p.id_punktquelle, vg.name, v.wert
FROM eingangsdaten.t_variablen_punktquelle_zeit v JOIN eingangsdaten.t_punktquellen p ON p.id_punktquelle = v.id_punktquelle
JOIN metadaten.t_variablen_gesamt vg ON vg.id = v.id_var
WHERE v.id_variante = :id_variante AND v.jahr = :jahr
ORDER BY 1', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Eingangsdaten Punktquellen lesen >  ganzes Jahr > Punktquellen', 'SELECT p.id_punktquelle, vg.name AS "Name", v.wert AS "Wert"
FROM eingangsdaten.t_variablen_punktquelle v JOIN eingangsdaten.t_punktquellen p ON p.id_punktquelle = v.id_punktquelle
JOIN metadaten.t_variablen_gesamt vg ON vg.id = v.id_var
WHERE v.id_variante = :id_variante AND p.id_analysegebiet IN (:flaechen_ids)
UNION ALL
SELECT p.id_punktquelle, vg.name, v.wert
FROM eingangsdaten.t_variablen_punktquelle_zeit v JOIN eingangsdaten.t_punktquellen p ON p.id_punktquelle = v.id_punktquelle
JOIN metadaten.t_variablen_gesamt vg ON vg.id = v.id_var
WHERE v.id_variante = :id_variante AND v.jahr = :jahr AND p.id_analysegebiet IN (:flaechen_ids)
ORDER BY 1', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Punktquellen > lesen', 'SELECT id_analysegebiet, id_punktquelle, typ, gueltigkeit FROM eingangsdaten.t_punktquellen WHERE id_analysegebiet IN (^EzgIds) ORDER BY id_analysegebiet, id_punktquelle', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Protokoll > Details schreiben', 'INSERT INTO ergebnisse.t_protokoll_details
( id_rechenlauf, schritt, flaechen_id, punktquellen_id, jahr, bilanz_zeitraum, rechenstapel, rechenweg_thema, rechenweg_variante, rechenweg_stoffgruppe,
  formel_id, formel_name, formel_variante, formel_inhalt, formel_stoff, formel_variablen, ergebnis_variable, ergebnis_wert, status, ergebnis_variable_einheit )
VALUES
( :id_rechenlauf, :schritt, :flaechen_id, :punktquellen_id, :jahr, :bilanz_zeitraum, :rechenstapel, :rechenweg_thema, :rechenweg_variante, :rechenweg_stoffgruppe,
  :formel_id, :formel_name, :formel_variante, :formel_inhalt, :formel_stoff, :formel_variablen, :ergebnis_variable, :ergebnis_wert, :status, :ergebnis_variable_einheit )', NULL);
INSERT INTO T_SQL (Name, `SQL`, SQL_SQLite) VALUES ('Ergebnisse > schreiben', 'INSERT INTO ergebnisse.t_rechenlauf_ergebnisse
( id_rechenlauf, flaechen_id, punktquellen_id, jahr, bilanz_zeitraum, var_name, var_wert, beschreibung, kategorie, einheit, id_var )
VALUES
( :id_rechenlauf, :flaechen_id, :punktquellen_id, :jahr, :bilanz_zeitraum, :var_name, :var_wert, :beschreibung, :kategorie, :einheit, :id_var )', NULL);
