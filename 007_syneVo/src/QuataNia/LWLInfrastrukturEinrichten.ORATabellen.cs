/*
 * Builds the Oracle DDL that creates one schema's tables, indexes and constraints, and returns it
 * as a list of separate statements. The single method fills the two placeholders of one large
 * script from the instance fields m_DBBenutzer and m_DBTabellenPraefix, then cuts the script at
 * each semicolon. The script runs in four blocks: tables, then indexes, then primary key, unique,
 * check and not-null constraints, and last the foreign keys. Each later block therefore only names
 * objects that an earlier block has made, so the returned order must be kept when the statements
 * are run. Tables whose ID_GUID defaults to RAWTOHEX(SYS_GUID()) get a hex key from Oracle, while
 * tables without that default need the inserting code to supply ID_GUID, because a primary key
 * makes it mandatory.
 */
using System;
using System.Collections.Generic;

namespace QuataNia
{
    public partial class LWLInfrastrukturEinrichten
    {

        #region ora
        /// <summary>
        /// Reads only m_DBBenutzer and m_DBTabellenPraefix, so both must hold their final values
        /// before the call; nothing is sent to the database here. Each call returns a new list, and
        /// the same field values always give the same statements, so running the list twice on one
        /// schema repeats CREATE statements for names that already exist. In the foreign keys,
        /// deleting a T{1}PROJEKTE row cascades to its T{1}DIENSTE, T{1}KABEL and T{1}KNOTEN rows,
        /// and from there on down to fibres, panels and ports. A T{1}RANGIER_STECKPLAETZE row still
        /// named in ID_RANGIER_STECKPLATZ_VON cannot be deleted, either directly or by cascade,
        /// because that key has no ON DELETE CASCADE.
        /// </summary>
        private List<string> HoleORATabellenSQL()
        {
            // Holds the statements in script order; it starts empty and gains one entry for each
            // non-blank piece of the split script.
            List<string> results = new List<string>();
            // Placeholder {0} becomes the schema owner written before each dot, and {1} becomes
            // the prefix added after the leading T, PK, UK, U, I, F, FK or CHK of each name.
            // Example: with m_DBBenutzer "GIS" and prefix "N1_", "{0}.T{1}KABEL" turns into
            // "GIS.TN1_KABEL" and "PK{1}RANGIER_FELD" turns into "PKN1_RANGIER_FELD". Because
            // string.Format parses this text, any literal brace added to the SQL must be doubled.
            // Because the literal is verbatim, any double quote must be written twice. Every
            // semicolon ends a statement, so none may appear inside a quoted default or a column
            // comment.
            string sql = string.Format(@"
--------------------------------------------------------
--  DDL for Table T{1}AUSWAHLFELDER
--------------------------------------------------------

  CREATE TABLE {0}.T{1}AUSWAHLFELDER 
   (	THEMA VARCHAR2(255 BYTE), 
	SCHLUESSEL VARCHAR2(50 BYTE), 
	WERT VARCHAR2(255 BYTE), 
	BEMERKUNG VARCHAR2(255 BYTE), 
	ID_GUID VARCHAR2(50 BYTE) DEFAULT NULL
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}DIENSTE
--------------------------------------------------------

  CREATE TABLE {0}.T{1}DIENSTE 
   (	NUMMER NUMBER(*,0), 
	NAME VARCHAR2(255 BYTE), 
	ANZAHL_FASERN NUMBER(*,0) DEFAULT 1, 
	VERTRAG_BEGINN DATE, 
	BEMERKUNGEN VARCHAR2(1000 BYTE), 
	ID_GUID VARCHAR2(50 BYTE) DEFAULT NULL, 
	VERTRAG_ENDE DATE, 
	BETREIBER VARCHAR2(255 BYTE), 
	NUMMER_BETREIBER VARCHAR2(50 BYTE), 
	ID_PROJEKT VARCHAR2(50 BYTE),
    ID_DIENST VARCHAR2(50 BYTE),
    SERVICENUMMER VARCHAR2(510 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}DIENSTE_FASERN
--------------------------------------------------------

  CREATE TABLE {0}.T{1}DIENSTE_FASERN 
   (	NUMMER NUMBER, 
	BEMERKUNGEN VARCHAR2(255 BYTE), 
	ID_DIENST VARCHAR2(50 BYTE), 
	ID_GUID VARCHAR2(50 BYTE) DEFAULT NULL
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}DIENSTE_VERFOLGEN
--------------------------------------------------------

  CREATE TABLE {0}.T{1}DIENSTE_VERFOLGEN 
   (	ID_KABEL_FASER VARCHAR2(50 BYTE), 
	ID_DIENST_FASER VARCHAR2(50 BYTE), 
	SCHRITT NUMBER, 
	DATUM DATE, 
	IST_ENDE NUMBER(*,0),
    VERLAUF_IN_KABELRICHTUNG NUMBER(*,0)
   ) ;

   COMMENT ON COLUMN {0}.T{1}DIENSTE_VERFOLGEN.ID_KABEL_FASER IS 'Ergebnistabelle. Wird durch UDV-Sonderfunktion gefüllt. Vererbt den Dienst auf die Fasern';
   COMMENT ON COLUMN {0}.T{1}DIENSTE_VERFOLGEN.IST_ENDE IS 'letzte Faser in der Verfolgung des Dienstes';
--------------------------------------------------------
--  DDL for Table T{1}DIENSTE_UNTERGEORDNET
--------------------------------------------------------

  CREATE TABLE {0}.T{1}DIENSTE_UNTERGEORDNET 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RAWTOHEX(SYS_GUID()), 
	ID_DIENST VARCHAR2(50 BYTE), 
	ID_DIENST_UNTERGEORDNET VARCHAR2(50 BYTE), 
	NAME VARCHAR2(255 BYTE), 
	NUMMER NUMBER, 
	BEMERKUNGEN VARCHAR2(255 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}DIJKSTRA
--------------------------------------------------------

  CREATE GLOBAL TEMPORARY TABLE {0}.T{1}DIJKSTRA 
   (	SORTIERINDEX NUMBER, 
	ID_KNOTEN_VON VARCHAR2(255 BYTE), 
	ID_KNOTEN_NACH VARCHAR2(255 BYTE)
   ) ON COMMIT PRESERVE ROWS ;
--------------------------------------------------------
--  DDL for Table T{1}KABEL
--------------------------------------------------------

  CREATE TABLE {0}.T{1}KABEL 
   (	NUMMER NUMBER, 
	ID_KNOTEN_VON VARCHAR2(50 BYTE), 
	ID_KNOTEN_NACH VARCHAR2(50 BYTE), 
	LAENGE NUMBER, 
	TYP VARCHAR2(255 BYTE), 
	ANZ_FASERN NUMBER, 
	BEMERKUNGEN VARCHAR2(255 BYTE), 
	ID_GUID VARCHAR2(50 BYTE), 
	EIGENTUEMER VARCHAR2(255 BYTE), 
	HERSTELLER VARCHAR2(255 BYTE), 
	ID_PROJEKT VARCHAR2(50 BYTE),
    ID_PLANUNG VARCHAR2(50 BYTE), 
    ROHR_BEZ VARCHAR2(255 BYTE),
    FARBCODE VARCHAR2(4000 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}KABEL_FASERN
--------------------------------------------------------

  CREATE TABLE {0}.T{1}KABEL_FASERN 
   (	NUMMER NUMBER, 
	DEFEKT VARCHAR2(10 BYTE), 
	BEMERKUNGEN VARCHAR2(255 BYTE), 
	ID_KABEL VARCHAR2(50 BYTE), 
	ID_GUID VARCHAR2(50 BYTE) DEFAULT NULL,
    MIETER VARCHAR2(1000 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}KNOTEN
--------------------------------------------------------

  CREATE TABLE {0}.T{1}KNOTEN 
   (	NUMMER NUMBER, 
	NAME VARCHAR2(255 BYTE), 
	TYP VARCHAR2(10 BYTE), 
	BEMERKUNGEN VARCHAR2(255 BYTE), 
	ID_GUID VARCHAR2(50 BYTE), 
	LAGEINFO VARCHAR2(255 BYTE), 
	EIGENTUEMER VARCHAR2(255 BYTE), 
	GEMEINDE VARCHAR2(255 BYTE), 
	STRASSE VARCHAR2(255 BYTE), 
	HAUSNUMMER VARCHAR2(255 BYTE), 
	ORTSTEIL VARCHAR2(255 BYTE), 
	FLURSTUECKSNR VARCHAR2(20 BYTE), 
	HERSTELLER VARCHAR2(255 BYTE), 
	MODELL VARCHAR2(255 BYTE), 
	ABMESSUNGEN VARCHAR2(255 BYTE), 
	ID_PROJEKT VARCHAR2(50 BYTE),
    ID_ANTRAG VARCHAR2(50 BYTE),
    KUNDE_ANSPRECHPARTNER VARCHAR2(1000 BYTE),
    KUNDE_ADRESSE VARCHAR2(1000 BYTE),
    KUNDE_ORT VARCHAR2(1000 BYTE),
    KUNDE_EMAIL VARCHAR2(1000 BYTE),
    LR_VERFUEGBARKEIT VARCHAR2(1000 BYTE),
    TB_GRUNDSTUECK VARCHAR2(1000 BYTE),
    KUNDE_TELEON VARCHAR2(4000 BYTE),
    KUNDE_FERTIGSTELLUNG DATE,
    NUTZER_ANSPRECHPARTNER VARCHAR2(1000 BYTE),
    NUTZER_EMAIL VARCHAR2(1000 BYTE),
    NUTZER_TELEON VARCHAR2(4000 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}PROJEKTE
--------------------------------------------------------

  CREATE TABLE {0}.T{1}PROJEKTE 
   (	ID_GUID VARCHAR2(50 BYTE), 
	NAME VARCHAR2(4000 BYTE), 
	BEMERKUNG VARCHAR2(4000 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}RANGIER_FELDER
--------------------------------------------------------

  CREATE TABLE {0}.T{1}RANGIER_FELDER 
   (
    ID_KNOTEN VARCHAR2(50 BYTE), 
	ID_GUID VARCHAR2(50 BYTE) DEFAULT NULL, 
    NAME VARCHAR2(255 BYTE), 
	TYP VARCHAR2(20 BYTE), 
	STECKPLATZ_TYP VARCHAR2(255 BYTE),
	ANZ_STECKPLAETZE NUMBER(*,0),
    ANZ_STECKPLAETZE_UNTEREINHEIT NUMBER(38,0), 
	ANZ_STECKPLAETZE_AKTIV NUMBER(*,0),
    ANZ_STECKPLAETZE_AKTIV_U NUMBER(38,0), 
	ANZ_STECKPLAETZE2 NUMBER(*,0),
    ANZ_STECKPLAETZE2_U NUMBER(38,0), 
	ANZ_STECKPLAETZE2_AKTIV NUMBER(*,0),
    ANZ_STECKPLAETZE2_AKTIV_U NUMBER(38,0), 
	EIGENTUEMER VARCHAR2(255 BYTE), 
	HERSTELLER VARCHAR2(255 BYTE), 
	MODELL VARCHAR2(255 BYTE), 
    EINBAUORT VARCHAR2(255 BYTE),
	BEMERKUNGEN VARCHAR2(1000 BYTE)
   ) ;

   COMMENT ON COLUMN {0}.T{1}RANGIER_FELDER.EINBAUORT IS 'z.B.: Bezeichnung Gestell oder Rack';
   COMMENT ON COLUMN {0}.T{1}RANGIER_FELDER.ANZ_STECKPLAETZE_UNTEREINHEIT IS 'z.B. Anzahl Ports je Karte';
--------------------------------------------------------
--  DDL for Table T{1}RANGIER_STECKPLAETZE
--------------------------------------------------------

  CREATE TABLE {0}.T{1}RANGIER_STECKPLAETZE 
   (
    ID_RANGIER_FELD VARCHAR2(50 BYTE), 
	ID_GUID VARCHAR2(50 BYTE) DEFAULT NULL, 
    NUMMER NUMBER(*,0), 
    NUMMER_ZUSATZ VARCHAR2(10 BYTE), 
    NAME VARCHAR2(255 BYTE), 
	ID_FASER_LINKS VARCHAR2(50 BYTE), 
	ID_FASER_RECHTS VARCHAR2(50 BYTE), 
    BEMERKUNGEN VARCHAR2(1000 BYTE),
	FASER_VERBUNDEN VARCHAR2(1 BYTE) DEFAULT 1, 
	NR_KASSETTE NUMBER(38,0), 
	NR_KASSETTE_FASER NUMBER(38,0),
    ART NUMBER(1,0) DEFAULT 0,
    BANDBREITE VARCHAR2(1000 BYTE),
    ID_SPLITTER VARCHAR2(50 BYTE)
   ) ;

   COMMENT ON COLUMN {0}.T{1}RANGIER_STECKPLAETZE.ID_FASER_LINKS IS 'angeschlossene Faser links';
   COMMENT ON COLUMN {0}.T{1}RANGIER_STECKPLAETZE.ID_RANGIER_FELD IS 'Fremdschlüssel';
   COMMENT ON COLUMN {0}.T{1}RANGIER_STECKPLAETZE.ID_FASER_RECHTS IS 'angeschlossene Faser rechts: wird bei Patchfeldern NICHT verwendet';
   COMMENT ON COLUMN {0}.T{1}RANGIER_STECKPLAETZE.ART IS '0: passiv. 1: aktiv. 2: Kupfer';
--------------------------------------------------------
--  DDL for Table T{1}RANGIER_STECKPLATZ_VERB
--------------------------------------------------------

  CREATE TABLE {0}.T{1}RANGIER_STECKPLATZ_VERB 
   (	ID_RANGIER_STECKPLATZ_NACH VARCHAR2(50 BYTE), 
	BEMERKUNGEN VARCHAR2(1000 BYTE), 
	ID_GUID VARCHAR2(50 BYTE) DEFAULT NULL, 
	ID_RANGIER_STECKPLATZ_VON VARCHAR2(50 BYTE)
   ) ;

   COMMENT ON COLUMN {0}.T{1}RANGIER_STECKPLATZ_VERB.ID_RANGIER_STECKPLATZ_NACH IS 'Verbindung zu Steckplatz';
   COMMENT ON COLUMN {0}.T{1}RANGIER_STECKPLATZ_VERB.ID_RANGIER_STECKPLATZ_VON IS 'MutterId';
--------------------------------------------------------
--  DDL for Table T{1}VWG_FARBCODE
--------------------------------------------------------

  CREATE TABLE {0}.T{1}VWG_FARBCODE 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RAWTOHEX(SYS_GUID()), 
	FARBCODE VARCHAR2(4000 BYTE), 
	FASERNUMMER NUMBER, 
	FARBE VARCHAR2(255 BYTE), 
	BEMERKUNG VARCHAR2(4000 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}VWG_REIHENFOLGE
--------------------------------------------------------

  CREATE TABLE {0}.T{1}VWG_REIHENFOLGE 
   (	NUMMERN NUMBER, 
	BUCHSTABEN VARCHAR2(255 BYTE)
   ) ;

--------------------------------------------------------
--  DDL for Table T{1}STRECKEN
--------------------------------------------------------

  CREATE TABLE {0}.T{1}STRECKEN 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RawToHex(sys_guid()), 
	ID_STECKPLATZ_VON VARCHAR2(50 BYTE), 
	ID_STECKPLATZ_NACH VARCHAR2(50 BYTE), 
	DATUM DATE DEFAULT sysdate, 
	FASER_VERBUNDEN VARCHAR2(5 BYTE) DEFAULT '1'
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}STRECKEN_FASERN
--------------------------------------------------------

  CREATE TABLE {0}.T{1}STRECKEN_FASERN 
   (	ID_FASER VARCHAR2(50 BYTE), 
	ID_STRECKE VARCHAR2(50 BYTE), 
	ID_STECKPLATZ_VON VARCHAR2(50 BYTE), 
	ID_STECKPLATZ_NACH VARCHAR2(50 BYTE), 
	LFD_NR NUMBER(*,0), 
	ID_GUID VARCHAR2(50 BYTE) DEFAULT RawToHex( sys_guid())
   ) ;

--------------------------------------------------------
--  DDL for Table T{1}FOERDERANTRAEGE
--------------------------------------------------------

  CREATE TABLE {0}.T{1}FOERDERANTRAEGE 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RAWTOHEX(SYS_GUID()), 
	NUMMER NUMBER, 
	NAME VARCHAR2(4000 BYTE), 
	BEMERKUNGEN VARCHAR2(4000 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}FOERDERTATBESTAENDE
--------------------------------------------------------

  CREATE TABLE {0}.T{1}FOERDERTATBESTAENDE 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RAWTOHEX(SYS_GUID()), 
	NUMMER NUMBER, 
	ID_ANTRAG VARCHAR2(50 BYTE), 
	KATEGORIE VARCHAR2(4000 BYTE), 
	LEERROHRE VARCHAR2(4000 BYTE), 
	KABEL VARCHAR2(4000 BYTE), 
	BEMERKUNGEN VARCHAR2(4000 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}SPLITTER
--------------------------------------------------------

  CREATE TABLE {0}.T{1}SPLITTER 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RAWTOHEX(SYS_GUID()), 
	ID_KNOTEN VARCHAR2(50 BYTE), 
	NAME VARCHAR2(255 BYTE), 
	ANZ_AUSGAENGE NUMBER, 
	HOEHEN_EINHEITEN NUMBER
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}SPLITTER_AUSGAENGE
--------------------------------------------------------

  CREATE TABLE {0}.T{1}SPLITTER_AUSGAENGE 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RAWTOHEX(SYS_GUID()), 
	ID_SPLITTER VARCHAR2(50 BYTE), 
	NUMMER NUMBER, 
	ID_UNTERDIENST VARCHAR2(50 BYTE)
   ) ;

--------------------------------------------------------
--  DDL for Index UK{1}AUSWAHLFELDER
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}AUSWAHLFELDER ON {0}.T{1}AUSWAHLFELDER (THEMA, SCHLUESSEL, WERT) 
  ;
--------------------------------------------------------
--  DDL for Index PK{1}AUSWAHLFELDER
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.PK{1}AUSWAHLFELDER ON {0}.T{1}AUSWAHLFELDER (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index U{1}AUSWAHLFELDER_KEY
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.U{1}AUSWAHLFELDER_KEY ON {0}.T{1}AUSWAHLFELDER (THEMA, SCHLUESSEL) 
  ;
--------------------------------------------------------
--  DDL for Index U{1}AUSWAHLFELDER_WERT
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.U{1}AUSWAHLFELDER_WERT ON {0}.T{1}AUSWAHLFELDER (THEMA, WERT) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}DIENSTE_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}DIENSTE_PK ON {0}.T{1}DIENSTE (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index UK{1}DIENSTE_1
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}DIENSTE_1 ON {0}.T{1}DIENSTE (NUMMER, ID_PROJEKT) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}DIENST_FASERN_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}DIENST_FASERN_PK ON {0}.T{1}DIENSTE_FASERN (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index UK{1}DIENST_FASERN_NR
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}DIENST_FASERN_NR ON {0}.T{1}DIENSTE_FASERN (ID_DIENST, NUMMER) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}DIENSTE_VERFOLGEN_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}DIENSTE_VERFOLGEN_PK ON {0}.T{1}DIENSTE_VERFOLGEN (ID_KABEL_FASER) 
  ;
--------------------------------------------------------
--  DDL for Index U{1}DIENSTE_UNTERGEORDNET_NR
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.U{1}DIENSTE_UNTERGEORDNET_NR ON {0}.T{1}DIENSTE_UNTERGEORDNET (ID_DIENST, NUMMER) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}DIENSTE_UNTERGEORDNET_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}DIENSTE_UNTERGEORDNET_PK ON {0}.T{1}DIENSTE_UNTERGEORDNET (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}KABEL_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}KABEL_PK ON {0}.T{1}KABEL (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index UK{1}KABEL_NR
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}KABEL_NR ON {0}.T{1}KABEL (NUMMER, ID_PROJEKT) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}KABEL_FASERN_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}KABEL_FASERN_PK ON {0}.T{1}KABEL_FASERN (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index UK{1}KABEL_FASERN_NR
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}KABEL_FASERN_NR ON {0}.T{1}KABEL_FASERN (ID_KABEL, NUMMER) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}KNOTEN_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}KNOTEN_PK ON {0}.T{1}KNOTEN (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index UK{1}KNOTEN_NR
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}KNOTEN_NR ON {0}.T{1}KNOTEN (NUMMER, ID_PROJEKT, TYP) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}PROJEKTE_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}PROJEKTE_PK ON {0}.T{1}PROJEKTE (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index PK{1}RANGIER_FELD
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.PK{1}RANGIER_FELD ON {0}.T{1}RANGIER_FELDER (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index UK{1}RANGIER_FELD_NR
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}RANGIER_FELD_NR ON {0}.T{1}RANGIER_FELDER (ID_KNOTEN, NAME) 
  ;
--------------------------------------------------------
--  DDL for Index I{1}RANGIER_STECKPLAETZE_AL
--------------------------------------------------------

  CREATE INDEX {0}.I{1}RANGIER_STECKPLAETZE_AL ON {0}.T{1}RANGIER_STECKPLAETZE (ID_FASER_LINKS) 
  ;
--------------------------------------------------------
--  DDL for Index I{1}RANGIER_STECKPLAETZE_AR
--------------------------------------------------------

  CREATE INDEX {0}.I{1}RANGIER_STECKPLAETZE_AR ON {0}.T{1}RANGIER_STECKPLAETZE (ID_FASER_RECHTS) 
  ;
--------------------------------------------------------
--  DDL for Index PK{1}RANGIER_STECKPLAETZE
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.PK{1}RANGIER_STECKPLAETZE ON {0}.T{1}RANGIER_STECKPLAETZE (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index UK{1}RANGIER_STECKPLAETZE_1
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}RANGIER_STECKPLAETZE_1 ON {0}.T{1}RANGIER_STECKPLAETZE (ID_RANGIER_FELD, NUMMER) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}RANGIER_SP_VERB_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}RANGIER_SP_VERB_PK ON {0}.T{1}RANGIER_STECKPLATZ_VERB (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}RANGIER_SP_VERB_UK1
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}RANGIER_SP_VERB_UK1 ON {0}.T{1}RANGIER_STECKPLATZ_VERB (ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}VWG_FARBCODE_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}VWG_FARBCODE_PK ON {0}.T{1}VWG_FARBCODE (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}VWG_FARBCODE_2
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}VWG_FARBCODE_2 ON {0}.T{1}VWG_FARBCODE (FARBCODE, FASERNUMMER) 
  ;
--------------------------------------------------------
--  DDL for Index UK{1}VWG_FARBCODE_1
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}VWG_FARBCODE_1 ON {0}.T{1}VWG_FARBCODE (FARBCODE, FARBE) 
  ;
--------------------------------------------------------
--  DDL for Index UK{1}VWG_REIHENFOLGE_BS
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}VWG_REIHENFOLGE_BS ON {0}.T{1}VWG_REIHENFOLGE (BUCHSTABEN) 
  ;
--------------------------------------------------------
--  DDL for Index UK{1}VWG_REIHENFOLGE_NR
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}VWG_REIHENFOLGE_NR ON {0}.T{1}VWG_REIHENFOLGE (NUMMERN) 
  ;
--------------------------------------------------------
--  DDL for Index UK{1}STRECKEN_VON
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}STRECKEN_VON ON {0}.T{1}STRECKEN (ID_STECKPLATZ_VON) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}STRECKEN_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}STRECKEN_PK ON {0}.T{1}STRECKEN (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}STRECKEN_FASERN_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}STRECKEN_FASERN_PK ON {0}.T{1}STRECKEN_FASERN (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index I{1}FOERDERANTRAEGE
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.I{1}FOERDERANTRAEGE ON {0}.T{1}FOERDERANTRAEGE (NUMMER) 
  ;
--------------------------------------------------------
--  DDL for Index PK{1}FOERDERANTRAEGE
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.PK{1}FOERDERANTRAEGE ON {0}.T{1}FOERDERANTRAEGE (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index I{1}FOERDERTATBESTAENDE
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.I{1}FOERDERTATBESTAENDE ON {0}.T{1}FOERDERTATBESTAENDE (NUMMER) 
  ;
--------------------------------------------------------
--  DDL for Index PK{1}FOERDERTATBESTAENDE
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.PK{1}FOERDERTATBESTAENDE ON {0}.T{1}FOERDERTATBESTAENDE (ID_GUID) 
  ;
--------------------------------------------------------
--  Constraints for Table T{1}AUSWAHLFELDER
--------------------------------------------------------

  ALTER TABLE {0}.T{1}AUSWAHLFELDER ADD CONSTRAINT U{1}AUSWAHLFELDER_KEY UNIQUE (THEMA, SCHLUESSEL)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}AUSWAHLFELDER ADD CONSTRAINT U{1}AUSWAHLFELDER_WERT UNIQUE (THEMA, WERT)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}AUSWAHLFELDER ADD CONSTRAINT PK{1}AUSWAHLFELDER PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
--------------------------------------------------------
--  Constraints for Table T{1}DIENSTE
--------------------------------------------------------

  ALTER TABLE {0}.T{1}DIENSTE ADD CONSTRAINT UK{1}DIENSTE_2 UNIQUE (NAME, ID_PROJEKT) DISABLE;
  ALTER TABLE {0}.T{1}DIENSTE ADD CONSTRAINT UK{1}DIENSTE_1 UNIQUE (NUMMER, ID_PROJEKT)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}DIENSTE ADD CONSTRAINT T{1}DIENSTE_UK1 UNIQUE (NUMMER_BETREIBER, ID_PROJEKT) DISABLE;
  ALTER TABLE {0}.T{1}DIENSTE ADD CONSTRAINT T{1}DIENSTE_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}DIENSTE MODIFY (ID_PROJEKT NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}DIENSTE MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}DIENSTE MODIFY (ANZAHL_FASERN NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}DIENSTE MODIFY (NAME NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}DIENSTE MODIFY (NUMMER NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}DIENSTE_FASERN
--------------------------------------------------------

  ALTER TABLE {0}.T{1}DIENSTE_FASERN ADD CONSTRAINT UK{1}DIENST_FASERN_NR UNIQUE (ID_DIENST, NUMMER)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}DIENSTE_FASERN ADD CONSTRAINT T{1}DIENST_FASERN_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}DIENSTE_FASERN MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}DIENSTE_FASERN MODIFY (NUMMER NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}DIENSTE_VERFOLGEN
--------------------------------------------------------

  ALTER TABLE {0}.T{1}DIENSTE_VERFOLGEN ADD CONSTRAINT T{1}DIENSTE_VERFOLGEN_PK PRIMARY KEY (ID_KABEL_FASER)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}DIENSTE_VERFOLGEN MODIFY (ID_KABEL_FASER NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}DIENSTE_UNTERGEORDNET
--------------------------------------------------------

  ALTER TABLE {0}.T{1}DIENSTE_UNTERGEORDNET ADD CONSTRAINT U{1}DIENSTE_UNTERGEORDNET_NR UNIQUE (ID_DIENST, NUMMER)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}DIENSTE_UNTERGEORDNET ADD CONSTRAINT T{1}DIENSTE_UNTERGEORDNET_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}DIENSTE_UNTERGEORDNET MODIFY (NUMMER NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}DIENSTE_UNTERGEORDNET MODIFY (ID_DIENST NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}DIENSTE_UNTERGEORDNET MODIFY (ID_GUID NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}KABEL
--------------------------------------------------------

  ALTER TABLE {0}.T{1}KABEL ADD CONSTRAINT UK{1}KABEL_NR UNIQUE (NUMMER, ID_PROJEKT)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}KABEL ADD CONSTRAINT T{1}KABEL_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}KABEL MODIFY (ID_PROJEKT NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}KABEL MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}KABEL MODIFY (ANZ_FASERN NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}KABEL MODIFY (ID_KNOTEN_NACH NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}KABEL MODIFY (ID_KNOTEN_VON NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}KABEL MODIFY (NUMMER NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}KABEL ADD CONSTRAINT CHK{1}KABEL_1 CHECK (ID_KNOTEN_VON<>ID_KNOTEN_NACH) DISABLE;
--------------------------------------------------------
--  Constraints for Table T{1}KABEL_FASERN
--------------------------------------------------------

  ALTER TABLE {0}.T{1}KABEL_FASERN ADD CONSTRAINT UK{1}KABEL_FASERN_NR UNIQUE (ID_KABEL, NUMMER)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}KABEL_FASERN ADD CONSTRAINT T{1}KABEL_FASERN_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}KABEL_FASERN MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}KABEL_FASERN MODIFY (NUMMER NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}KNOTEN
--------------------------------------------------------

  ALTER TABLE {0}.T{1}KNOTEN ADD CONSTRAINT UK{1}KNOTEN_NR UNIQUE (NUMMER, ID_PROJEKT, TYP)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}KNOTEN ADD CONSTRAINT UK{1}KNOTEN_NAME UNIQUE (NAME, ID_PROJEKT) DISABLE;
  ALTER TABLE {0}.T{1}KNOTEN ADD CONSTRAINT T{1}KNOTEN_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}KNOTEN MODIFY (ID_PROJEKT NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}KNOTEN MODIFY (ID_GUID NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}PROJEKTE
--------------------------------------------------------

  ALTER TABLE {0}.T{1}PROJEKTE ADD CONSTRAINT T{1}PROJEKTE_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}PROJEKTE MODIFY (NAME NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}PROJEKTE MODIFY (ID_GUID NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}RANGIER_FELDER
--------------------------------------------------------

  ALTER TABLE {0}.T{1}RANGIER_FELDER ADD CONSTRAINT UK{1}RANGIER_FELD_NR UNIQUE (ID_KNOTEN, NAME)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}RANGIER_FELDER MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}RANGIER_FELDER MODIFY (ID_KNOTEN NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}RANGIER_FELDER MODIFY (ANZ_STECKPLAETZE NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}RANGIER_FELDER MODIFY (NAME NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}RANGIER_FELDER ADD CONSTRAINT PK{1}RANGIER_FELD PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}RANGIER_FELDER ADD CONSTRAINT CHK{1}RANGIER_FELD_1 CHECK (ANZ_STECKPLAETZE>0) ENABLE;
--------------------------------------------------------
--  Constraints for Table T{1}RANGIER_STECKPLAETZE
--------------------------------------------------------

  ALTER TABLE {0}.T{1}RANGIER_STECKPLAETZE ADD CONSTRAINT UK{1}RANGIER_STECKPLAETZE_1 UNIQUE (ID_RANGIER_FELD, NUMMER)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}RANGIER_STECKPLAETZE MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}RANGIER_STECKPLAETZE MODIFY (ID_RANGIER_FELD NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}RANGIER_STECKPLAETZE MODIFY (NUMMER NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}RANGIER_STECKPLAETZE ADD CONSTRAINT PK{1}RANGIER_STECKPLAETZE PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
--------------------------------------------------------
--  Constraints for Table T{1}RANGIER_STECKPLATZ_VERB
--------------------------------------------------------

  ALTER TABLE {0}.T{1}RANGIER_STECKPLATZ_VERB ADD CONSTRAINT T{1}RANGIER_SP_VERB_UK1 UNIQUE (ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}RANGIER_STECKPLATZ_VERB ADD CONSTRAINT T{1}RANGIER_SP_VERB_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}RANGIER_STECKPLATZ_VERB MODIFY (ID_RANGIER_STECKPLATZ_VON NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}RANGIER_STECKPLATZ_VERB MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}RANGIER_STECKPLATZ_VERB MODIFY (ID_RANGIER_STECKPLATZ_NACH NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}VWG_FARBCODE
--------------------------------------------------------

  ALTER TABLE {0}.T{1}VWG_FARBCODE ADD CONSTRAINT UK{1}VWG_FARBCODE_1 UNIQUE (FARBCODE, FARBE)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}VWG_FARBCODE ADD CONSTRAINT T{1}VWG_FARBCODE_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}VWG_FARBCODE ADD CONSTRAINT T{1}VWG_FARBCODE_2 UNIQUE (FARBCODE, FASERNUMMER)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}VWG_FARBCODE MODIFY (FARBE NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}VWG_FARBCODE MODIFY (FASERNUMMER NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}VWG_FARBCODE MODIFY (FARBCODE NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}VWG_FARBCODE MODIFY (ID_GUID NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}VWG_REIHENFOLGE
--------------------------------------------------------

  ALTER TABLE {0}.T{1}VWG_REIHENFOLGE ADD CONSTRAINT UK{1}VWG_REIHENFOLGE_NR UNIQUE (NUMMERN)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}VWG_REIHENFOLGE ADD CONSTRAINT UK{1}VWG_REIHENFOLGE_BS UNIQUE (BUCHSTABEN)
  USING INDEX  ENABLE;
--------------------------------------------------------
--  Constraints for Table T{1}STRECKEN
--------------------------------------------------------

  ALTER TABLE {0}.T{1}STRECKEN ADD CONSTRAINT UK{1}STRECKEN_VON UNIQUE (ID_STECKPLATZ_VON)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}STRECKEN ADD CONSTRAINT T{1}STRECKEN_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}STRECKEN MODIFY (ID_GUID NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}STRECKEN_FASERN
--------------------------------------------------------

  ALTER TABLE {0}.T{1}STRECKEN_FASERN ADD CONSTRAINT T{1}STRECKEN_FASERN_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}STRECKEN_FASERN MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}STRECKEN_FASERN MODIFY (ID_FASER NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}FOERDERANTRAEGE
--------------------------------------------------------

  ALTER TABLE {0}.T{1}FOERDERANTRAEGE MODIFY (NUMMER NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}FOERDERANTRAEGE MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}FOERDERANTRAEGE ADD CONSTRAINT PK{1}FOERDERANTRAEGE PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
--------------------------------------------------------
--  Constraints for Table T{1}FOERDERTATBESTAENDE
--------------------------------------------------------

  ALTER TABLE {0}.T{1}FOERDERTATBESTAENDE MODIFY (NUMMER NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}FOERDERTATBESTAENDE MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}FOERDERTATBESTAENDE ADD CONSTRAINT PK{1}FOERDERTATBESTAENDE PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}DIENSTE
--------------------------------------------------------

  ALTER TABLE {0}.T{1}DIENSTE ADD CONSTRAINT FK{1}DIENST_PROJEKT FOREIGN KEY (ID_PROJEKT)
	  REFERENCES {0}.T{1}PROJEKTE (ID_GUID) ON DELETE CASCADE ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}DIENSTE_FASERN
--------------------------------------------------------

  ALTER TABLE {0}.T{1}DIENSTE_FASERN ADD CONSTRAINT FK{1}DIENST_FASERN_1 FOREIGN KEY (ID_DIENST)
	  REFERENCES {0}.T{1}DIENSTE (ID_GUID) ON DELETE CASCADE ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}DIENSTE_UNTERGEORDNET
--------------------------------------------------------

  ALTER TABLE {0}.T{1}DIENSTE_UNTERGEORDNET ADD CONSTRAINT F{1}DIENSTE_UNTERGEORDNET_1 FOREIGN KEY (ID_DIENST)
	  REFERENCES {0}.T{1}DIENSTE (ID_GUID) ON DELETE CASCADE ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}KABEL
--------------------------------------------------------

  ALTER TABLE {0}.T{1}KABEL ADD CONSTRAINT FK{1}KABEL_NACH FOREIGN KEY (ID_KNOTEN_NACH)
	  REFERENCES {0}.T{1}KNOTEN (ID_GUID) ON DELETE CASCADE ENABLE;
  ALTER TABLE {0}.T{1}KABEL ADD CONSTRAINT FK{1}KABEL_PROJEKT FOREIGN KEY (ID_PROJEKT)
	  REFERENCES {0}.T{1}PROJEKTE (ID_GUID) ON DELETE CASCADE ENABLE;
  ALTER TABLE {0}.T{1}KABEL ADD CONSTRAINT FK{1}KABEL_VON FOREIGN KEY (ID_KNOTEN_VON)
	  REFERENCES {0}.T{1}KNOTEN (ID_GUID) ON DELETE CASCADE ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}KABEL_FASERN
--------------------------------------------------------

  ALTER TABLE {0}.T{1}KABEL_FASERN ADD CONSTRAINT FK{1}KABEL_FASERN_1 FOREIGN KEY (ID_KABEL)
	  REFERENCES {0}.T{1}KABEL (ID_GUID) ON DELETE CASCADE ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}KNOTEN
--------------------------------------------------------

  ALTER TABLE {0}.T{1}KNOTEN ADD CONSTRAINT FK{1}KNOTEN_PROJEKT FOREIGN KEY (ID_PROJEKT)
	  REFERENCES {0}.T{1}PROJEKTE (ID_GUID) ON DELETE CASCADE ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}RANGIER_FELDER
--------------------------------------------------------

  ALTER TABLE {0}.T{1}RANGIER_FELDER ADD CONSTRAINT UK{1}RANGIER_FELD_FK1 FOREIGN KEY (ID_KNOTEN)
	  REFERENCES {0}.T{1}KNOTEN (ID_GUID) ON DELETE CASCADE ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}RANGIER_STECKPLAETZE
--------------------------------------------------------

  ALTER TABLE {0}.T{1}RANGIER_STECKPLAETZE ADD CONSTRAINT FK{1}RANGIER_STECKPLAETZE_1 FOREIGN KEY (ID_RANGIER_FELD)
	  REFERENCES {0}.T{1}RANGIER_FELDER (ID_GUID) ON DELETE CASCADE ENABLE;
  ALTER TABLE {0}.T{1}RANGIER_STECKPLAETZE ADD CONSTRAINT FK{1}RANGIER_STECKPLAETZE_2 FOREIGN KEY (ID_GUID)
	  REFERENCES {0}.T{1}RANGIER_STECKPLAETZE (ID_GUID) ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}RANGIER_STECKPLATZ_VERB
--------------------------------------------------------

  ALTER TABLE {0}.T{1}RANGIER_STECKPLATZ_VERB ADD CONSTRAINT T{1}RANGIER_SP_VERB_FK1 FOREIGN KEY (ID_RANGIER_STECKPLATZ_VON)
	  REFERENCES {0}.T{1}RANGIER_STECKPLAETZE (ID_GUID) ENABLE;
  ALTER TABLE {0}.T{1}RANGIER_STECKPLATZ_VERB ADD CONSTRAINT T{1}RANGIER_STECKPLATZ__FK1 FOREIGN KEY (ID_RANGIER_STECKPLATZ_NACH, ID_RANGIER_STECKPLATZ_VON)
	  REFERENCES {0}.T{1}RANGIER_STECKPLATZ_VERB (ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH) ON DELETE CASCADE DEFERRABLE INITIALLY DEFERRED ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}STRECKEN_FASERN
--------------------------------------------------------

  ALTER TABLE {0}.T{1}STRECKEN_FASERN ADD CONSTRAINT FK{1}STRECKEN_FASERN_FAS FOREIGN KEY (ID_FASER)
	  REFERENCES {0}.T{1}KABEL_FASERN (ID_GUID) ON DELETE CASCADE ENABLE;
  ALTER TABLE {0}.T{1}STRECKEN_FASERN ADD CONSTRAINT FK{1}STRECKEN_FASERN_NACH FOREIGN KEY (ID_STECKPLATZ_NACH)
	  REFERENCES {0}.T{1}RANGIER_STECKPLAETZE (ID_GUID) ON DELETE CASCADE ENABLE;
  ALTER TABLE {0}.T{1}STRECKEN_FASERN ADD CONSTRAINT FK{1}STRECKEN_FASERN_STR FOREIGN KEY (ID_STRECKE)
	  REFERENCES {0}.T{1}STRECKEN (ID_GUID) ON DELETE CASCADE ENABLE;
  ALTER TABLE {0}.T{1}STRECKEN_FASERN ADD CONSTRAINT FK{1}STRECKEN_FASERN_VON FOREIGN KEY (ID_STECKPLATZ_VON)
	  REFERENCES {0}.T{1}RANGIER_STECKPLAETZE (ID_GUID) ON DELETE CASCADE ENABLE;

", m_DBBenutzer, m_DBTabellenPraefix);

            // Splits the formatted script at every semicolon, so each piece is one statement
            // without its terminator. The dashed banner lines that precede a statement stay at the
            // front of the next piece, since only whitespace is removed later, so the first entry
            // begins with the banner for T{1}AUSWAHLFELDER. A statement spread over two lines,
            // such as an ALTER TABLE with USING INDEX ENABLE on the next line, stays whole because
            // the split ignores line breaks. Each COMMENT ON COLUMN becomes its own entry.
            foreach (string a in sql.Split(new char[] { (';') })) {
                // The text after the last semicolon holds only line breaks and spaces, so this
                // test drops it. Blank gaps between two consecutive semicolons would be dropped
                // the same way. A piece holding only a dashed banner and no statement would not
                // count as blank and would be kept.
                if (!string.IsNullOrWhiteSpace(a)) {
                    // Trim strips the line breaks and indentation around the statement. For
                    // example, a piece such as newline, banner lines, then "  CREATE UNIQUE INDEX
                    // ... (ID_GUID) " followed by a newline and two spaces becomes a string that
                    // starts with the dashes and ends with the closing parenthesis.
                    results.Add(a.Trim());
                }
            }
            // The statements come back in script order with no trailing semicolon. Once all have
            // run, T{1}RANGIER_STECKPLATZ_VERB requires that for every row from A to B a row from
            // B to A also exists. That check is deferred to commit, so both rows must be inserted
            // in one transaction, and deleting either row cascades to its mirror. Constraints
            // created with DISABLE, namely UK{1}DIENSTE_2, T{1}DIENSTE_UK1, UK{1}KNOTEN_NAME and
            // CHK{1}KABEL_1, exist but are not enforced. T{1}DIJKSTRA is a global temporary table,
            // so each session sees only its own rows, and those rows survive commits.
            return results;
        }
        #endregion
    }
}
