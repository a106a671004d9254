/*
 * Produces SQL text for setting up a database. Two helpers each return one INSERT statement: one
 * adds a fixed symbol row, the other adds a feature source row named after m_DBBenutzerVirtuell.
 * LegeORATabellenAn fills a block of Oracle DDL with a schema (m_DBBenutzer) and a table prefix
 * (m_DBTabellenPraefix), and splits it into single statements. It collects those statements in
 * m_SQLs and hands execution to SQLsAufDBAusfuehren. It logs the start and the outcome, and the
 * caller learns the outcome as a bool.
 */
using System;
using System.Collections.Generic;

namespace QuataNia
{
    public partial class Instandhaltung
    {
        private string GibMapGuideSymboleSQL()
        {
        // The literal has no braces and no arguments follow it, so string.Format returns the text
        // unchanged and there are no placeholders to fill.
        return string.Format(@"
INSERT INTO `T_MapGuideSymbol` (`Objekt`,`LayerMuster`,`BlockMuster`,`SDF-Suffix`,`Sparte`,`Bemerkung`) VALUES ('V-Virtuelle_Symbole','9???S*','*','_SYMBOL','VIRTUELL',NULL)

");
    }

        private string GibFeatureSourceSQL()
        {
            // Both {0} placeholders receive m_DBBenutzerVirtuell. For example, with "VIRT" the row
            // gets Name 'VIRT' and FileName 'VIRT.sdf'. Adding a literal brace to this text would
            // require doubling it to keep Format from throwing.
            return string.Format(@"
INSERT INTO `T_Vwg_FeatureSource` (`Name`,`Provider`,`FileName`,`XMLRasterIndex`) VALUES ('{0}','OSGeo.SDF','{0}.sdf',NULL)

"
                , m_DBBenutzerVirtuell);
        }

        private bool LegeORATabellenAn()
        {
            // Each log call checks m_Log for null first, so the method also runs when no log is
            // set.
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format("- ORACLE-Tabellen anlegen -"));

            // A fresh list replaces m_SQLs before filling, so statements from earlier calls do not
            // stay in it.
            m_SQLs = new List<string>();

            // {0} is the schema and {1} is glued directly after fixed letters. For example, schema
            // "NETZ" and prefix "IH_" give NETZ.TIH_ARBEITEN_DURCHFUEHRUNG and index
            // NETZ.UKIH_ARBEITEN_DURCHFUEHRUNG. The order matters: tables come first, then the
            // unique indexes, then the ALTER TABLE constraints whose USING INDEX can use those
            // existing indexes. Splitting on ';' relies on no semicolon appearing inside a
            // statement. Each piece keeps the "--" comment lines that precede it as part of its
            // text.
            foreach (string s in (string.Format(@"

--------------------------------------------------------
--  Datei erstellt -Donnerstag-September-27-2018   
--------------------------------------------------------
--------------------------------------------------------
--  DDL for Table T{1}ARBEITEN_DURCHFUEHRUNG
--------------------------------------------------------

  CREATE TABLE {0}.T{1}ARBEITEN_DURCHFUEHRUNG 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RawToHex( sys_guid() ), 
	NAME VARCHAR2(255 BYTE), 
	IH_OBJEKT VARCHAR2(255 BYTE), 
	IH_ARBEIT VARCHAR2(255 BYTE), 
	ZEITRAHMEN VARCHAR2(20 BYTE), 
	ZEITAUFWAND NUMBER, 
	VERANLASSER VARCHAR2(255 BYTE), 
	BEMERKUNGEN VARCHAR2(2000 BYTE), 
	DURCHFUEHRUNG VARCHAR2(255 BYTE), 
	ZYKLISCH NUMBER(1,0), 
	ZEITRAHMEN_MANUELL VARCHAR2(20 BYTE), 
	PRIO NUMBER(*,0)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}AUSWAHLFELDER
--------------------------------------------------------

  CREATE TABLE {0}.T{1}AUSWAHLFELDER 
   (	THEMA VARCHAR2(255 BYTE), 
	WERT VARCHAR2(255 BYTE), 
	SCHLUESSEL VARCHAR2(255 BYTE), 
	BEMERKUNG VARCHAR2(255 BYTE), 
	ID NUMBER
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}HANDBUECHER
--------------------------------------------------------

  CREATE TABLE {0}.T{1}HANDBUECHER 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RAWTOHEX( SYS_GUID() ), 
	DATUM DATE, 
	THEMA VARCHAR2(255 BYTE), 
	BEZEICHNUNG VARCHAR2(2000 BYTE), 
	BEMERKUNGEN VARCHAR2(4000 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}ZEITEN_INDIVIDUELL
--------------------------------------------------------

  CREATE TABLE {0}.T{1}ZEITEN_INDIVIDUELL 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RAWTOHEX(SYS_GUID()), 
	UDV_OBJEKTTABELLE VARCHAR2(1000 BYTE), 
	UDV_OBJEKTID VARCHAR2(4000 BYTE), 
	IH_ARBEITART VARCHAR2(4000 BYTE), 
	ZEITRAHMEN_INDIVIDUELL VARCHAR2(255 BYTE), 
	ZEITPUNKT_INDIVIDUELL DATE, 
	ZEITRAHMEN_MANUELL VARCHAR2(20 BYTE), 
	ERFASST_VON VARCHAR2(255 BYTE), 
	ERFASST_AM DATE, 
	BEMERKUNGEN VARCHAR2(4000 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Table T{1}ARBEITEN_INTERVALLE
--------------------------------------------------------

  CREATE TABLE {0}.T{1}ARBEITEN_INTERVALLE 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RAWTOHEX(SYS_GUID()), 
	ID_DURCHFUEHRUNG VARCHAR2(50 BYTE), 
	VON_DATUM VARCHAR2(20 BYTE), 
	BIS_DATUM VARCHAR2(20 BYTE), 
	ZEITRAHMEN VARCHAR2(20 BYTE), 
	ZEITRAHMEN_MANUELL VARCHAR2(20 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Index UK{1}ARBEITEN_DURCHFUEHRUNG
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}ARBEITEN_DURCHFUEHRUNG ON {0}.T{1}ARBEITEN_DURCHFUEHRUNG (IH_OBJEKT, IH_ARBEIT) 
  ;
--------------------------------------------------------
--  DDL for Index PK{1}ARBEITEN_DURCHFUEHRUNG
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.PK{1}ARBEITEN_DURCHFUEHRUNG ON {0}.T{1}ARBEITEN_DURCHFUEHRUNG (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index U{1}AUSWAHLFELD_THEMA_WERT
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.U{1}AUSWAHLFELD_THEMA_WERT ON {0}.T{1}AUSWAHLFELDER (THEMA, WERT) 
  ;
--------------------------------------------------------
--  DDL for Index UK{1}HANDBUECHER
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.UK{1}HANDBUECHER ON {0}.T{1}HANDBUECHER (DATUM, THEMA, BEZEICHNUNG) 
  ;
--------------------------------------------------------
--  DDL for Index PK{1}HANDBUECHER
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.PK{1}HANDBUECHER ON {0}.T{1}HANDBUECHER (ID_GUID) 
  ;
--------------------------------------------------------
--  DDL for Index PK{1}ZEITEN_INDIVIDUELL
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.PK{1}ZEITEN_INDIVIDUELL ON {0}.T{1}ZEITEN_INDIVIDUELL (ID_GUID) 
  ;
--------------------------------------------------------
--  Constraints for Table T{1}ARBEITEN_DURCHFUEHRUNG
--------------------------------------------------------

  ALTER TABLE {0}.T{1}ARBEITEN_DURCHFUEHRUNG ADD CONSTRAINT UK{1}ARBEITEN_DURCHFUEHRUNG UNIQUE (IH_OBJEKT, IH_ARBEIT)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}ARBEITEN_DURCHFUEHRUNG MODIFY (ZYKLISCH NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}ARBEITEN_DURCHFUEHRUNG MODIFY (ZEITRAHMEN NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}ARBEITEN_DURCHFUEHRUNG MODIFY (IH_ARBEIT NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}ARBEITEN_DURCHFUEHRUNG MODIFY (IH_OBJEKT NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}ARBEITEN_DURCHFUEHRUNG MODIFY (NAME NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}ARBEITEN_DURCHFUEHRUNG MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}ARBEITEN_DURCHFUEHRUNG ADD CONSTRAINT PK{1}ARBEITEN_DURCHFUEHRUNG PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
--------------------------------------------------------
--  Constraints for Table T{1}AUSWAHLFELDER
--------------------------------------------------------

  ALTER TABLE {0}.T{1}AUSWAHLFELDER ADD CONSTRAINT U{1}AUSWAHLFELD_THEMA_WERT UNIQUE (THEMA, WERT)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}AUSWAHLFELDER MODIFY (ID NOT NULL ENABLE);
--------------------------------------------------------
--  Constraints for Table T{1}HANDBUECHER
--------------------------------------------------------

  ALTER TABLE {0}.T{1}HANDBUECHER ADD CONSTRAINT UK{1}HANDBUECHER UNIQUE (DATUM, THEMA, BEZEICHNUNG)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T{1}HANDBUECHER MODIFY (BEZEICHNUNG NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}HANDBUECHER MODIFY (THEMA NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}HANDBUECHER MODIFY (DATUM NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}HANDBUECHER MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}HANDBUECHER ADD CONSTRAINT PK{1}HANDBUECHER PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
--------------------------------------------------------
--  Constraints for Table T{1}ZEITEN_INDIVIDUELL
--------------------------------------------------------

  ALTER TABLE {0}.T{1}ZEITEN_INDIVIDUELL MODIFY (ID_GUID NOT NULL ENABLE);
  ALTER TABLE {0}.T{1}ZEITEN_INDIVIDUELL ADD CONSTRAINT PK{1}ZEITEN_INDIVIDUELL PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;


", m_DBBenutzer, m_DBTabellenPraefix
                )).Split(';'))
            {
                // Trim strips surrounding blank lines, and whitespace-only pieces are skipped.
                // This drops the blank tail after the last ';'. The result is 29 statements: 5
                // CREATE TABLE, 6 CREATE UNIQUE INDEX and 18 ALTER TABLE.
                if (!string.IsNullOrWhiteSpace(s)) m_SQLs.Add(s.Trim());
            }

            // The result of the whole batch decides the return value. On failure the method logs
            // an error and returns false. On success it logs completion and returns true.
            if (!SQLsAufDBAusfuehren())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen der SQLs!"));

                return false;
            }
            else
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format("- ORACLE-Tabellen erfolgreich angelegt."));

                return true;
            }
        }
    }
}
