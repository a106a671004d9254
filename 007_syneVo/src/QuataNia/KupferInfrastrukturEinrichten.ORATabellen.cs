/*
 * Builds the Oracle DDL script for a copper and fiber infrastructure schema and returns it as a
 * list of separate statements, ready to be run one after another. The script is a single verbatim
 * template into which the database user is inserted as the schema qualifier and the table prefix
 * is inserted into every table, index and constraint name. The text is cut at each semicolon, and
 * the blank pieces are dropped. The list keeps the script's order: tables first, then unique
 * indexes, then the unique, primary-key, not-null and check constraints, and finally the foreign
 * keys. That order lets each step rely on objects made by the steps before it. No database access
 * happens here; the method only reads the two fields m_DBBenutzer and m_DBTabellenPraefix.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using System.Windows.Forms;

using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Controls;
using System.Net.NetworkInformation;



namespace QuataNia
{
    public partial class KupferInfrastrukturEinrichten
    {
        /// <summary>
        /// Returns the statements to create every table, index and constraint of the schema, in run
        /// order. The result depends only on m_DBBenutzer and m_DBTabellenPraefix, so both must be
        /// set before the call. Because each name is built as schema, then a letter code, then the
        /// prefix, a prefix of "N_" turns T{1}KABEL into TN_KABEL and UK{1}KABEL_NR into
        /// UKN_KABEL_NR. Calling the method twice with the same fields yields identical lists;
        /// nothing is cached between calls.
        /// </summary>
        private List<string> HoleORATabellenSQL()
        {
            // Collects the finished statements in the order they appear in the script. This list
            // is the only thing the method returns.
            List<string> l_L = new List<string>();

            // string.Format fills {0} with the schema user and {1} with the prefix, so any literal
            // brace added to this SQL must be doubled, or Format throws a FormatException. Most
            // tables declare ID_GUID as DEFAULT NULL but later make it NOT NULL, so inserts into
            // them must supply a key; only DIENSTE_UNTERGEORDNET generates its own key with
            // RAWTOHEX(SYS_GUID()). The unique name constraint on KNOTEN is created DISABLE, so it
            // is not enforced. The checks reject a cable whose two node ids are equal and a patch
            // field with zero slots.
            string l_String = string.Format(@"

--------------------------------------------------------
--  Datei erstellt -Montag-Juli-24-2017   
--------------------------------------------------------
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
	NAME VARCHAR2(255 BYTE), 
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
	ID_GUID VARCHAR2(50 BYTE) DEFAULT NULL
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
	HAUSNUMMER VARCHAR2(255 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}RANGIER_FELDER
--------------------------------------------------------

  CREATE TABLE {0}.T{1}RANGIER_FELDER 
   (	NAME VARCHAR2(255 BYTE), 
	TYP VARCHAR2(20 BYTE), 
	ANZ_STECKPLAETZE NUMBER(*,0), 
	ANZ_STECKPLAETZE2 NUMBER(*,0), 
	STECKPLATZ_TYP VARCHAR2(255 BYTE), 
	BEMERKUNGEN VARCHAR2(1000 BYTE), 
	ID_KNOTEN VARCHAR2(50 BYTE), 
	ID_GUID VARCHAR2(50 BYTE) DEFAULT NULL, 
	EIGENTUEMER VARCHAR2(255 BYTE), 
	HERSTELLER VARCHAR2(255 BYTE), 
	MODELL VARCHAR2(255 BYTE), 
	BEGINN_NUM_STECKPLATZ NUMBER DEFAULT 1, 
	LEISTEN_TYP VARCHAR2(20 BYTE)
   ) ;

   COMMENT ON COLUMN {0}.T{1}RANGIER_FELDER.BEGINN_NUM_STECKPLATZ IS 'Beginn der Nummerierung der Steckplätze';
--------------------------------------------------------
--  DDL for Table T{1}RANGIER_STECKPLAETZE
--------------------------------------------------------

  CREATE TABLE {0}.T{1}RANGIER_STECKPLAETZE 
   (	NUMMER NUMBER(*,0), 
	ID_FASER_LINKS VARCHAR2(50 BYTE), 
	BEMERKUNGEN VARCHAR2(1000 BYTE), 
	ID_RANGIER_FELD VARCHAR2(50 BYTE), 
	ID_GUID VARCHAR2(50 BYTE) DEFAULT NULL, 
	NUMMER_ZUSATZ VARCHAR2(10 BYTE), 
	ID_KABEL_SCHIRM VARCHAR2(50 BYTE), 
	ID_FASER_RECHTS VARCHAR2(50 BYTE), 
	NAME VARCHAR2(255 BYTE)
   ) ;

   COMMENT ON COLUMN {0}.T{1}RANGIER_STECKPLAETZE.ID_FASER_LINKS IS 'angeschlossene Faser';
   COMMENT ON COLUMN {0}.T{1}RANGIER_STECKPLAETZE.ID_RANGIER_FELD IS 'Fremdschlüssel';
--------------------------------------------------------
--  DDL for Table T{1}RANGIER_STECKPLATZ_VERB
--------------------------------------------------------

  CREATE TABLE {0}.T{1}RANGIER_STECKPLATZ_VERB 
   (	ID_RANGIER_STECKPLATZ_NACH VARCHAR2(50 BYTE), 
	BEMERKUNGEN VARCHAR2(1000 BYTE), 
	ID_GUID VARCHAR2(50 BYTE) DEFAULT NULL, 
	ID_RANGIER_STECKPLATZ_VON VARCHAR2(50 BYTE), 
	IST_BRUECKE VARCHAR2(2 BYTE) DEFAULT 0
   ) ;

   COMMENT ON COLUMN {0}.T{1}RANGIER_STECKPLATZ_VERB.ID_RANGIER_STECKPLATZ_NACH IS 'Verbindung zu Steckplatz';
   COMMENT ON COLUMN {0}.T{1}RANGIER_STECKPLATZ_VERB.ID_RANGIER_STECKPLATZ_VON IS 'MutterId';
--------------------------------------------------------
--  DDL for Table T{1}VWG_FARBCODE
--------------------------------------------------------

  CREATE TABLE {0}.T{1}VWG_FARBCODE 
   (	FARBCODE VARCHAR2(4000 BYTE), 
	FASERNUMMER NUMBER, 
	FARBE VARCHAR2(255 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}VWG_REIHENFOLGE
--------------------------------------------------------

  CREATE TABLE {0}.T{1}VWG_REIHENFOLGE 
   (	NUMMERN NUMBER, 
	BUCHSTABEN VARCHAR2(255 BYTE)
   ) ;

--------------------------------------------------------
--  DDL for Index U{1}AUSWAHLFELDER_KEY
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.U{1}AUSWAHLFELDER_KEY ON {0}.T{1}AUSWAHLFELDER (THEMA, SCHLUESSEL) 
  ;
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
--  DDL for Index T{1}AUSWAHLFELDER_UK1
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}AUSWAHLFELDER_UK1 ON {0}.T{1}AUSWAHLFELDER (THEMA, WERT) 
  ;
--------------------------------------------------------
--  DDL for Index UK{1}DIENSTE_1
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}DIENSTE_1 ON {0}.T{1}DIENSTE (NUMMER) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}DIENSTE_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}DIENSTE_PK ON {0}.T{1}DIENSTE (ID_GUID) 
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
--  DDL for Index UK{1}KABEL_NR
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}KABEL_NR ON {0}.T{1}KABEL (NUMMER) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}KABEL_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}KABEL_PK ON {0}.T{1}KABEL (ID_GUID) 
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
--  DDL for Index UK{1}KNOTEN_NR
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}KNOTEN_NR ON {0}.T{1}KNOTEN (NUMMER) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}KNOTEN_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}KNOTEN_PK ON {0}.T{1}KNOTEN (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}RANGIER_FELDER_UK1
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}RANGIER_FELDER_UK1 ON {0}.T{1}RANGIER_FELDER (ID_KNOTEN, NAME) 
  ;
--------------------------------------------------------
--  DDL for Index T{1}RANGIER_FELDER_PK
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.T{1}RANGIER_FELDER_PK ON {0}.T{1}RANGIER_FELDER (ID_GUID) 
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
--  Constraints for Table T{1}AUSWAHLFELDER
--------------------------------------------------------

  ALTER TABLE {0}.T{1}AUSWAHLFELDER ADD CONSTRAINT U{1}AUSWAHLFELDER_KEY UNIQUE (THEMA, SCHLUESSEL)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}AUSWAHLFELDER ADD CONSTRAINT T{1}AUSWAHLFELDER_UK1 UNIQUE (THEMA, WERT)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}AUSWAHLFELDER MODIFY (ID_GUID NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}DIENSTE
--------------------------------------------------------

  ALTER TABLE {0}.T{1}DIENSTE ADD CONSTRAINT UK{1}DIENSTE_1 UNIQUE (NUMMER)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}DIENSTE ADD CONSTRAINT T{1}DIENSTE_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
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

  ALTER TABLE {0}.T{1}KABEL ADD CONSTRAINT UK{1}KABEL_NR UNIQUE (NUMMER)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}KABEL ADD CONSTRAINT T{1}KABEL_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}KABEL MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}KABEL MODIFY (ANZ_FASERN NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}KABEL MODIFY (ID_KNOTEN_NACH NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}KABEL MODIFY (ID_KNOTEN_VON NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}KABEL MODIFY (NUMMER NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}KABEL ADD CONSTRAINT CHK{1}KABEL_1 CHECK (ID_KNOTEN_VON<>ID_KNOTEN_NACH) ENABLE;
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

  ALTER TABLE {0}.T{1}KNOTEN ADD CONSTRAINT UK{1}KNOTEN_NR UNIQUE (NUMMER)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}KNOTEN ADD CONSTRAINT UK{1}KNOTEN_NAME UNIQUE (NAME) DISABLE;
  ALTER TABLE {0}.T{1}KNOTEN ADD CONSTRAINT T{1}KNOTEN_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}KNOTEN MODIFY (ID_GUID NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}RANGIER_FELDER
--------------------------------------------------------

  ALTER TABLE {0}.T{1}RANGIER_FELDER ADD CONSTRAINT T{1}RANGIER_FELDER_UK1 UNIQUE (ID_KNOTEN, NAME)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}RANGIER_FELDER ADD CONSTRAINT T{1}RANGIER_FELDER_PK PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}RANGIER_FELDER MODIFY (BEGINN_NUM_STECKPLATZ NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}RANGIER_FELDER MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}RANGIER_FELDER MODIFY (ID_KNOTEN NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}RANGIER_FELDER MODIFY (ANZ_STECKPLAETZE NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}RANGIER_FELDER MODIFY (NAME NOT NULL ENABLE);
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
--  Constraints for Table T{1}VWG_REIHENFOLGE
--------------------------------------------------------

  ALTER TABLE {0}.T{1}VWG_REIHENFOLGE ADD CONSTRAINT UK{1}VWG_REIHENFOLGE_NR UNIQUE (NUMMERN)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}VWG_REIHENFOLGE ADD CONSTRAINT UK{1}VWG_REIHENFOLGE_BS UNIQUE (BUCHSTABEN)
  USING INDEX  ENABLE;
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
  ALTER TABLE {0}.T{1}KABEL ADD CONSTRAINT FK{1}KABEL_VON FOREIGN KEY (ID_KNOTEN_VON)
	  REFERENCES {0}.T{1}KNOTEN (ID_GUID) ON DELETE CASCADE ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}KABEL_FASERN
--------------------------------------------------------

  ALTER TABLE {0}.T{1}KABEL_FASERN ADD CONSTRAINT FK{1}KABEL_FASERN_1 FOREIGN KEY (ID_KABEL)
	  REFERENCES {0}.T{1}KABEL (ID_GUID) ON DELETE CASCADE ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}RANGIER_FELDER
--------------------------------------------------------

  ALTER TABLE {0}.T{1}RANGIER_FELDER ADD CONSTRAINT UK{1}RANGIER_FELD_FK1 FOREIGN KEY (ID_KNOTEN)
	  REFERENCES {0}.T{1}KNOTEN (ID_GUID) ON DELETE CASCADE ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}RANGIER_STECKPLAETZE
--------------------------------------------------------

  ALTER TABLE {0}.T{1}RANGIER_STECKPLAETZE ADD CONSTRAINT FK{1}RANGIER_STECKPLAETZE_2 FOREIGN KEY (ID_RANGIER_FELD)
	  REFERENCES {0}.T{1}RANGIER_FELDER (ID_GUID) ON DELETE CASCADE ENABLE;
--------------------------------------------------------
--  Ref Constraints for Table T{1}RANGIER_STECKPLATZ_VERB
--------------------------------------------------------

  ALTER TABLE {0}.T{1}RANGIER_STECKPLATZ_VERB ADD CONSTRAINT T{1}RANGIER_SP_VERB_FK1 FOREIGN KEY (ID_RANGIER_STECKPLATZ_VON)
	  REFERENCES {0}.T{1}RANGIER_STECKPLAETZE (ID_GUID) ENABLE;
  ALTER TABLE {0}.T{1}RANGIER_STECKPLATZ_VERB ADD CONSTRAINT T{1}RANGIER_STECKPLATZ__FK1 FOREIGN KEY (ID_RANGIER_STECKPLATZ_NACH, ID_RANGIER_STECKPLATZ_VON)
	  REFERENCES {0}.T{1}RANGIER_STECKPLATZ_VERB (ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH) ON DELETE CASCADE DEFERRABLE INITIALLY DEFERRED ENABLE;

",
                m_DBBenutzer, m_DBTabellenPraefix
            );


            // Splits the formatted script at every semicolon, so a quoted text containing a
            // semicolon would be cut in two. The COMMENT ON COLUMN texts here contain none. Each
            // piece keeps any "--" header lines that come before its statement. Foreign keys come
            // after the unique and primary-key constraints because a referenced column pair must
            // already be unique. For example, the final self-reference maps (NACH, VON) onto (VON,
            // NACH), so a connection A→B needs a row B→A. It is checked only at commit, and
            // deleting either row cascades to the other.
            foreach (string stmt in l_String.Split(';'))
            {
                // The text after the last semicolon consists only of line breaks, so the final
                // piece is whitespace and gets skipped here. Without this check, the list would
                // end with an empty statement.
                if (!string.IsNullOrWhiteSpace(stmt))
                {
                    // Trim strips the indentation and the surrounding line breaks but keeps any
                    // header comment lines inside the piece. For example, a piece such as "\n
                    // CREATE UNIQUE INDEX ... (NUMMER) \n  " becomes "CREATE UNIQUE INDEX ...
                    // (NUMMER)" with no trailing semicolon.
                    l_L.Add(stmt.Trim());
                }
            }


            // Returns the statements in script order. Run in this order, the cascades follow a
            // fixed chain. Deleting a KNOTEN removes its cables at either end, their fibers, its
            // patch fields and their slots. A slot still named in ID_RANGIER_STECKPLATZ_VON has no
            // cascade, so a delete that reaches such a slot fails.
            return l_L;
        }
    }  // Ende Class KupferInfrastrukturEinrichten
}  // Ende Namespace
