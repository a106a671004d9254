-- Oracle-Schema OBVIRO_SACHINFO der Gleisanlagen-Prüfungen (ImpGleisanlagen.ExNOr) für den Oracle-Ersatz
-- (stubs/Oracle, PostgreSQL): Tabellen in der einfachsten Form, die die Befehle und die Parameter der vier
-- Prozeduren EINFUEGE_* verlangen. Die Prozeduren nehmen die Parameter in der Reihenfolge, in der ExNOr sie
-- anhängt (ODP.NET bindet ohne BindByName nach Position).
CREATE SCHEMA IF NOT EXISTS obviro_sachinfo;
SET search_path = obviro_sachinfo;

-- Auswahlwerte je Thema ('Gleise > Bezirke', 'Gleise > Pruefer', 'Gleise > Messender', 'Gleise > Messgerät')
CREATE TABLE IF NOT EXISTS t_gleise_auswahlfelder (
    id          numeric(10) PRIMARY KEY,
    thema       varchar(100),
    wert        varchar(255),
    schluessel  varchar(20)
);

CREATE TABLE IF NOT EXISTS t_gleise_anlagen (
    id           numeric(10) PRIMARY KEY,
    nummer       varchar(50),
    typ          varchar(100),
    schl_bezirk  varchar(20)
);

CREATE TABLE IF NOT EXISTS t_gleise_messungen (
    id                      numeric(10) PRIMARY KEY,
    pruefblattbezeichnung   varchar(255),
    id_anlage               numeric(10) REFERENCES t_gleise_anlagen (id),
    messender               varchar(20),
    pruefender              varchar(20),
    messgeraet              varchar(20),
    datum_uebernahme        timestamp(0)
);

CREATE TABLE IF NOT EXISTS t_gleise_messpunkte (
    id               numeric(10) PRIMARY KEY,
    nummer           varchar(100),
    bezeichnung      varchar(255),
    id_mess          numeric(10) REFERENCES t_gleise_messungen (id),
    soll             numeric,
    gw1m             numeric,
    gw1p             numeric,
    gw2m             numeric,
    gw2p             numeric,
    ueberschreitung  varchar(255),
    messwert         numeric,
    delta_vorige     numeric
);

CREATE TABLE IF NOT EXISTS t_gleise_qh (
    id               numeric(10) PRIMARY KEY,
    lfd              varchar(20),
    nummer           varchar(100),
    bezeichnung      varchar(255),
    id_mess          numeric(10) REFERENCES t_gleise_messungen (id),
    soll             numeric,
    gw1m             numeric,
    gw1p             numeric,
    gw2m             numeric,
    gw2p             numeric,
    ueberschreitung  varchar(255),
    messwert         numeric
);

CREATE TABLE IF NOT EXISTS t_gleise_zup (
    id               numeric(10) PRIMARY KEY,
    nummer           varchar(100),
    lfdnr            varchar(20),
    bezeichnung      varchar(255),
    relation         varchar(255),
    soll             numeric,
    gw1              numeric,
    gw2              numeric,
    info             varchar(255),
    ueberschreitung  varchar(255),
    messwert         varchar(100),
    id_mess          numeric(10) REFERENCES t_gleise_messungen (id)
);

CREATE OR REPLACE PROCEDURE einfuege_messung(
    ins_mess_id                     numeric,
    ins_mess_pruefblattbezeichnung  varchar,
    ins_mess_id_anlage              numeric,
    ins_mess_messender              varchar,
    ins_mess_pruefender             varchar,
    ins_mess_messgeraet             varchar,
    ins_mess_datum_uebergabe        timestamp)
LANGUAGE sql AS $$
    INSERT INTO obviro_sachinfo.t_gleise_messungen
        (id, pruefblattbezeichnung, id_anlage, messender, pruefender, messgeraet, datum_uebernahme)
    VALUES (ins_mess_id, ins_mess_pruefblattbezeichnung, ins_mess_id_anlage, ins_mess_messender,
            ins_mess_pruefender, ins_mess_messgeraet, ins_mess_datum_uebergabe);
$$;

CREATE OR REPLACE PROCEDURE einfuege_mp(
    ins_mp_id               numeric,
    ins_mp_nummer           varchar,
    ins_mp_bezeichnung      varchar,
    ins_mp_id_mess          numeric,
    ins_mp_soll             double precision,
    ins_mp_gw1m             double precision,
    ins_mp_gw1p             double precision,
    ins_mp_gw2m             double precision,
    ins_mp_gw2p             double precision,
    ins_mp_ueberschreitung  varchar,
    ins_mp_messwert         double precision,
    ins_mp_delta_vorige     double precision)
LANGUAGE sql AS $$
    INSERT INTO obviro_sachinfo.t_gleise_messpunkte
        (id, nummer, bezeichnung, id_mess, soll, gw1m, gw1p, gw2m, gw2p, ueberschreitung, messwert, delta_vorige)
    VALUES (ins_mp_id, ins_mp_nummer, ins_mp_bezeichnung, ins_mp_id_mess, ins_mp_soll, ins_mp_gw1m, ins_mp_gw1p,
            ins_mp_gw2m, ins_mp_gw2p, ins_mp_ueberschreitung, ins_mp_messwert, ins_mp_delta_vorige);
$$;

CREATE OR REPLACE PROCEDURE einfuege_qh(
    ins_qh_id               numeric,
    ins_qh_lfd              varchar,
    ins_qh_nummer           varchar,
    ins_qh_bezeichnung      varchar,
    ins_qh_id_mess          numeric,
    ins_qh_soll             double precision,
    ins_qh_gw1m             double precision,
    ins_qh_gw1p             double precision,
    ins_qh_gw2m             double precision,
    ins_qh_gw2p             double precision,
    ins_qh_ueberschreitung  varchar,
    ins_qh_messwert         double precision)
LANGUAGE sql AS $$
    INSERT INTO obviro_sachinfo.t_gleise_qh
        (id, lfd, nummer, bezeichnung, id_mess, soll, gw1m, gw1p, gw2m, gw2p, ueberschreitung, messwert)
    VALUES (ins_qh_id, ins_qh_lfd, ins_qh_nummer, ins_qh_bezeichnung, ins_qh_id_mess, ins_qh_soll, ins_qh_gw1m,
            ins_qh_gw1p, ins_qh_gw2m, ins_qh_gw2p, ins_qh_ueberschreitung, ins_qh_messwert);
$$;

CREATE OR REPLACE PROCEDURE einfuege_zup(
    ins_zup_nummer           varchar,
    ins_zup_lfdnr            varchar,
    ins_zup_bezeichnung      varchar,
    ins_zup_relation         varchar,
    ins_zup_soll             double precision,
    ins_zup_gw1              double precision,
    ins_zup_gw2              double precision,
    ins_zup_info             varchar,
    ins_zup_ueberschreitung  varchar,
    ins_zup_id               numeric,
    ins_zup_messwert         varchar,
    ins_zup_id_mess          numeric)
LANGUAGE sql AS $$
    INSERT INTO obviro_sachinfo.t_gleise_zup
        (id, nummer, lfdnr, bezeichnung, relation, soll, gw1, gw2, info, ueberschreitung, messwert, id_mess)
    VALUES (ins_zup_id, ins_zup_nummer, ins_zup_lfdnr, ins_zup_bezeichnung, ins_zup_relation, ins_zup_soll,
            ins_zup_gw1, ins_zup_gw2, ins_zup_info, ins_zup_ueberschreitung, ins_zup_messwert, ins_zup_id_mess);
$$;

RESET search_path;
