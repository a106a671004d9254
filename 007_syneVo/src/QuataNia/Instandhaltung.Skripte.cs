/*
 * Builds, as fixed text, the setup material for a virtual layer of maintenance work. It covers
 * Oracle DDL for the virtual schema, grants from that schema to the main database user and its
 * role, a theme template and a project control file, AutoCAD command scripts, a batch file that
 * chains them, a manual checklist, and SQL rows for a parameter store. Most methods fill the
 * placeholders {0} and {1} of string.Format from the instance fields m_DBBenutzer and
 * m_DBBenutzerVirtuell, so both must be set before these methods are called. Names in one text
 * must match names in another, such as the layer name shared by the theme template and the virtual
 * symbol row, and the view read in that row's query.
 */
using System;
using System.Windows.Forms;

namespace QuataNia
{
    public partial class Instandhaltung
    {
        /// <summary>
        /// Returns the complete DDL for the virtual schema, for the user in m_DBBenutzerVirtuell
        /// (placeholder {1}). m_DBBenutzer is passed as {0} but the text never uses it. The order
        /// of statements matters. All tables and indexes are created first. The foreign keys to
        /// T_ELEMENTE and T_LAYER are added only at the end, because T_ELEMENTE is created before
        /// T_LAYER and could not reference it yet. T_MY_UMRINGE gets its composite primary key
        /// before T_MY_PKTE adds a foreign key on (ENUM, IUMRING), which needs that key to exist.
        /// </summary>
        private string GibTabellenVirtuellSkript()
        {
            // Because the text goes through string.Format, any literal brace added to this DDL
            // must be written as {{ or }}, or the call throws FormatException. On cascades:
            // deleting a T_LAYER row removes its T_ELEMENTE rows. Deleting an element removes its
            // rows in T_DESKRIPTOR, T_MASTER, T_RELATION, T_SACHSATZ, T_POLY_PKT and T_MY_UMRINGE,
            // and through T_MY_UMRINGE also its rows in T_MY_PKTE. T_FY_PKTE has no ON DELETE
            // CASCADE, so Oracle rejects deleting an element that still has rows there. The unique
            // index on T_DESKRIPTOR (ENUM, NAME) allows only one value per name per element. The
            // global temporary tables keep their rows per session across commits.
            return string.Format(@"
/* ACHTUNG: Skript muss auf {1} ausgefuehrt werden!!! */
/* Tabellen anlegen */
CREATE TABLE T_AUFTRAEGE
(
 AUFTRAGSNR                               NUMBER(10) NOT NULL PRIMARY KEY,
 GELESEN_DURCH                            VARCHAR2(100),
 GELESEN_AM                               VARCHAR2(20),
 BEMERKUNG                                VARCHAR2(255),
 DWGNAME                                  VARCHAR2(510),
 XMIN                                     FLOAT,
 YMIN                                     FLOAT,
 XMAX                                     FLOAT,
 YMAX                                     FLOAT,
 GESCHRIEBEN_DURCH                        VARCHAR2(100),
 GESCHRIEBEN_AM                           VARCHAR2(20),
 GELOESCHT                                NUMBER(1) NOT NULL
);



CREATE TABLE T_DESKRIPTOR
(
 ENUM                                     NUMBER(10) NOT NULL,
 RASTER                                   VARCHAR2(20),
 XMIN                                     FLOAT,
 YMIN                                     FLOAT,
 XMAX                                     FLOAT,
 YMAX                                     FLOAT,
 NAME                                     VARCHAR2(255),
 WERT                                     VARCHAR2(255)
 );
 
CREATE INDEX I_DESKRIPTOR_XYMINMAX         ON T_DESKRIPTOR ( RASTER, XMIN, XMAX, YMIN, YMAX );   
CREATE INDEX I_DESKRIPTOR_ENUM             ON T_DESKRIPTOR ( ENUM );
CREATE INDEX I_DESKRIPTOR_NAME             ON T_DESKRIPTOR ( NAME );
CREATE INDEX I_DESKRIPTOR_WERT             ON T_DESKRIPTOR ( WERT );
CREATE UNIQUE INDEX I_DESKRIPTOR_ENUM_NAME ON T_DESKRIPTOR (ENUM, NAME);



CREATE TABLE T_ELEMENTE 
(	ENUM NUMBER(10,0) NOT NULL ENABLE, 
	TYP VARCHAR2(8 BYTE), 
	RASTER VARCHAR2(20),
	YMIN FLOAT(126), 
	XMIN FLOAT(126), 
	YMAX FLOAT(126), 
	XMAX FLOAT(126), 
	YA FLOAT(126), 
	XA FLOAT(126), 
	YE FLOAT(126), 
	XE FLOAT(126), 
	PAR_T_01 VARCHAR2(255 BYTE), 
	PAR_T_02 VARCHAR2(255 BYTE), 
	PAR_T_03 VARCHAR2(255 BYTE), 
	PAR_T_04 VARCHAR2(255 BYTE), 
	PAR_T_05 VARCHAR2(255 BYTE), 
	PAR_D_01 FLOAT(126), 
	PAR_D_02 FLOAT(126), 
	PAR_D_03 FLOAT(126), 
	PAR_D_04 FLOAT(126), 
	PAR_D_05 FLOAT(126), 
	LAYER_ID NUMBER(10,0), 
	 PRIMARY KEY (ENUM) ENABLE
) ;

CREATE INDEX I_ELEMENTE_XYMINMAX        ON T_ELEMENTE ( RASTER, XMIN, XMAX, YMIN, YMAX );   
/* par_d_01 enthält LBZ und ist für Joins mit T_LTDef wichtig */
CREATE INDEX I_ELEMENTE_PAR_D_01        ON T_ELEMENTE ( PAR_D_01 );
CREATE INDEX I_ELEMENTE_TYP_T1          ON T_ELEMENTE ( TYP, PAR_T_01 );
CREATE INDEX I_ELEMENTE_LAYER_ID        ON T_ELEMENTE ( LAYER_ID );
CREATE INDEX I_ELEMENTE_TYP             ON T_ELEMENTE ( TYP );



CREATE TABLE T_HYPERLINK
(
 ENUM                                     NUMBER(10) NOT NULL PRIMARY KEY,
 RASTER VARCHAR2(20),
 XMIN                                     FLOAT,
 YMIN                                     FLOAT,
 XMAX                                     FLOAT,
 YMAX                                     FLOAT,
 NAME                                     VARCHAR2(256),
 PFAD                                     VARCHAR2(256)
); 

CREATE INDEX I_HYPERLINK_XYMINMAX       ON T_HYPERLINK       ( RASTER, XMIN, XMAX, YMIN, YMAX );   



CREATE TABLE T_LAYER
(
 LAYER_ID                        NUMBER(10) NOT NULL PRIMARY KEY,
 LAYERNAME                       VARCHAR2(256) NOT NULL 
); 



CREATE TABLE T_LTGDEF
(
 LBZ                                      NUMBER(10) PRIMARY KEY,
 TYP                                      VARCHAR2(20),
 MATERIAL                                 VARCHAR2(100),
 INNENDM                                  NUMBER,
 AUSSENDM                                 NUMBER,
 WANDSTAERKE                              NUMBER,
 SDR                                      NUMBER,
 QUERSCHNITT                              VARCHAR2(100),
 AUFBAU                                   VARCHAR2(100)
);



CREATE TABLE T_MASTER
(
 ENUM_MASTER                              NUMBER(10) NOT NULL PRIMARY KEY,
 RASTER VARCHAR2(20),
 YMIN                                     FLOAT,
 XMIN                                     FLOAT,
 YMAX                                     FLOAT,
 XMAX                                     FLOAT,
 MBR                                      NUMBER(10),
 AUFTRAGSNR                               NUMBER(10)
);
CREATE INDEX I_MASTER_XYMINMAX          ON T_MASTER          ( RASTER, XMIN, XMAX, YMIN, YMAX );   

 
 
CREATE TABLE T_POLY_PKT
(
 ENUM                                     NUMBER(10) NOT NULL,
 Y                                        FLOAT,
 X                                        FLOAT,
 BULGE                                    FLOAT,
 LFD_NR                                   NUMBER(10)
);

CREATE INDEX I_POLY_PKT_ENUM ON T_POLY_PKT( ENUM );



CREATE TABLE T_FY_PKTE 
(	ENUM NUMBER NOT NULL ENABLE, 
	Y VARCHAR2(100 BYTE), 
	X VARCHAR2(100 BYTE), 
	BULGE FLOAT(63), 
	LFD_NR NUMBER, 
	BEREICH_NR VARCHAR2(50 BYTE), 
 	CONSTRAINT FS_FY_PKTE FOREIGN KEY (ENUM)
  	REFERENCES T_ELEMENTE (ENUM) ENABLE
);

CREATE INDEX I_FY_PKTE_ENUM ON T_FY_PKTE (ENUM);



CREATE TABLE T_MY_UMRINGE
(	ENUM NUMBER NOT NULL ENABLE, 
	IUMRING NUMBER NOT NULL,
	ART VARCHAR2(20 BYTE), 
	BEREICH_NR VARCHAR2(50 BYTE), 
 	CONSTRAINT FS_MY_UMRINGE FOREIGN KEY (ENUM)
  	REFERENCES T_ELEMENTE (ENUM) ON DELETE CASCADE ENABLE
);

ALTER TABLE T_MY_UMRINGE
ADD CONSTRAINT PK_MY_UMRINGE PRIMARY KEY 
(
  ENUM 
, IUMRING 
)
ENABLE;



CREATE TABLE T_MY_PKTE 
(	ENUM NUMBER NOT NULL ENABLE, 
	IUMRING NUMBER NOT NULL,
	Y VARCHAR2(100 BYTE), 
	X VARCHAR2(100 BYTE), 
	BULGE FLOAT(63), 
	LFD_NR NUMBER, 
	BEREICH_NR VARCHAR2(50 BYTE)
);

ALTER TABLE T_MY_PKTE
ADD CONSTRAINT FS_MY_PKTE FOREIGN KEY
(
  ENUM 
, IUMRING 
)
REFERENCES T_MY_UMRINGE
(
  ENUM 
, IUMRING 
)
ON DELETE CASCADE ENABLE;

CREATE INDEX I_MY_PKTE_ENUM ON T_MY_PKTE (ENUM, IUMRING);



CREATE TABLE T_RELATION
(
 ENUM_MASTER                              NUMBER(10) NOT NULL,
 RASTER VARCHAR2(20),
 XMIN                                     FLOAT,
 YMIN                                     FLOAT,
 XMAX                                     FLOAT,
 YMAX                                     FLOAT,
 ENUM_DETAIL                              NUMBER(10),
 LFD_NR_DETAIL                            NUMBER(10)
); 

CREATE INDEX I_RELATION_XYMINMAX        ON T_RELATION ( RASTER, XMIN, XMAX, YMIN, YMAX );   
CREATE INDEX I_RELATION_MASTER          ON T_RELATION ( ENUM_MASTER );
CREATE INDEX I_RELATION_DETAIL          ON T_RELATION ( ENUM_DETAIL );



CREATE TABLE T_RUECKSPEICHERN
(
 AUFTRAGSNR                               NUMBER(10),
 ENUM                                     NUMBER(10),
 STATUS                                   NUMBER(5)
); 

CREATE INDEX I_RUECKSPEICHERN_AUFTRAGSNR ON T_RUECKSPEICHERN (AUFTRAGSNR);



CREATE TABLE T_SACHSATZ
(
 ENUM                                     NUMBER(10) NOT NULL,
 RASTER VARCHAR2(20),
 XMIN                                     FLOAT,
 YMIN                                     FLOAT,
 XMAX                                     FLOAT,
 YMAX                                     FLOAT,
 TABELLE                                  VARCHAR2(50),
 SCHLUESSEL_NR                            NUMBER(38),
 SCHLUESSEL_WERT                          VARCHAR2(100)
); 

CREATE INDEX I_SACHSATZ_XYMINMAX        ON T_SACHSATZ ( RASTER, XMIN, XMAX, YMIN, YMAX );
CREATE INDEX I_SACHSATZ_TABELLE_WERT    ON T_SACHSATZ ( TABELLE, SCHLUESSEL_WERT ); 



CREATE TABLE T_SCHREIBSPERRE
( 
 BENUTZER                                 VARCHAR2(50),
 DATUM                                    VARCHAR2(11),
 UHRZEIT                                  VARCHAR2(10) 
); 



CREATE TABLE T_AUFTRAG_POLYGON
(
 AUFTRAGSNR                               NUMBER(10) NOT NULL,
 X                                        FLOAT,
 Y                                        FLOAT,
 LFD_NR                                   NUMBER(10)
);

CREATE INDEX I_AUFTRAG_POLYGON_AGNR ON T_AUFTRAG_POLYGON( AUFTRAGSNR );



CREATE TABLE T_STAT_VWG
(
 STATNR                                   NUMBER(10) NOT NULL PRIMARY KEY,
 BEZEICHNUNG                              VARCHAR2(500),
 ANWENDER                                 VARCHAR2(100),
 DATUM                                    DATE,
 BEDINGUNG                                VARCHAR2(500)
);



CREATE TABLE T_STAT_LTG
(
 STATNR                                   NUMBER(10) NOT NULL,
 ENUM                                     NUMBER(10),
 TYP                                      VARCHAR2(50),
 QUERSCHNITT                              VARCHAR2(50),
 AUFBAU                                   VARCHAR2(50),
 INNENDM                                  NUMBER,
 AUSSENDM                                 NUMBER,
 WANDSTAERKE                              NUMBER,
 SDR                                      NUMBER,
 MATERIAL                                 VARCHAR2(50),
 BAUJAHR                                  NUMBER(5),
 ANZAHL_SCHAEDEN                          NUMBER(5),
 SANIERUNG                                VARCHAR2(50),
 STRANGNAME                               VARCHAR2(200),
 WASSERZONE                               VARCHAR2(200),
 ZUSTAND                                  VARCHAR2(50),
 LAENGE_ABGEFRAGT                         FLOAT,
 LAENGE_GESAMT                            FLOAT
);



CREATE TABLE T_STAT_POLYGON
(
 STATNR                                   NUMBER(10) NOT NULL,
 LFDNR                                    NUMBER(10),
 X                                        FLOAT,
 Y                                        FLOAT
);

CREATE INDEX I_STAT_LTG     ON T_STAT_LTG ( STATNR );
CREATE INDEX I_STAT_POLYGON ON T_STAT_POLYGON ( STATNR );



CREATE SEQUENCE S_STATNR START WITH 1 INCREMENT BY 1;



CREATE TABLE T_ALKBESTANDTEXT
(
 ID                                       NUMBER NOT NULL PRIMARY KEY,
 RASTER                                   VARCHAR2(40),
 YMIN                                     FLOAT,
 XMIN                                     FLOAT,
 YMAX                                     FLOAT,
 XMAX                                     FLOAT,
 YA                                       FLOAT,
 XA                                       FLOAT,
 A                                        VARCHAR2(40),
 SAR                                      VARCHAR2(40),
 H                                        FLOAT,
 W                                        FLOAT,
 M                                        FLOAT,
 SWI                                      FLOAT
); 

CREATE INDEX I_ALKBESTANDTEXT_XYMINMAX ON T_ALKBESTANDTEXT( RASTER, XMIN, YMIN, XMAX, YMAX );



CREATE TABLE T_FLAECHENVERSCHNEIDEN_DATEN
(	NR_VWG NUMBER, 
	ENUM NUMBER, 
	ID VARCHAR2(255 BYTE), 
	SCHNITTFLAECHE NUMBER
);

CREATE INDEX I_FV_DATEN_NR ON T_FLAECHENVERSCHNEIDEN_DATEN (NR_VWG);



CREATE TABLE T_FLAECHENVERSCHNEIDEN_VWG
(	NR NUMBER NOT NULL ENABLE, 
	BEZEICHNUNG VARCHAR2(255 BYTE), 
	ANWENDER VARCHAR2(255 BYTE), 
	DATUM DATE, 
	FLAECHE_SOLL NUMBER, 
	FLAECHE_IST NUMBER
);

CREATE UNIQUE INDEX I_FV_VWG ON T_FLAECHENVERSCHNEIDEN_VWG(NR);



CREATE SEQUENCE  S_FLAECHENVERSCHNEIDEN_NR  MINVALUE 1 MAXVALUE 99999999 INCREMENT BY 1 START WITH 1 CACHE 20 NOORDER  NOCYCLE;



CREATE TABLE T_UEBERSICHT_ELEMENTE
(
  NAME VARCHAR2(255 BYTE) NOT NULL
,  ID NUMBER NOT NULL 
, YMIN FLOAT(126) 
, XMIN FLOAT(126) 
, YMAX FLOAT(126) 
, XMAX FLOAT(126) 
, YA FLOAT(126) 
, XA FLOAT(126) 
, A VARCHAR2(40 BYTE) 
, SAR VARCHAR2(40 BYTE) 
, H FLOAT(126) 
, W FLOAT(126) 
, M FLOAT(126) 
, SWI FLOAT(126) 
, RASTER VARCHAR2(20 BYTE) 
, CONSTRAINT  C_UEBERSICHT_ELEMENTE_ID PRIMARY KEY 
  (
    NAME,
    ID 
  )
  ENABLE 
) 
;

CREATE INDEX I_UEBERSICHT_ELEMENTE ON T_UEBERSICHT_ELEMENTE (RASTER ASC, XMIN ASC, XMAX ASC, YMIN ASC, YMAX ASC); 



CREATE GLOBAL TEMPORARY TABLE T_TEMP_ENUM
(
 ENUM    NUMBER(10)
)
ON COMMIT PRESERVE ROWS;  

CREATE INDEX I_TEMP_ENUM_ENUM ON T_TEMP_ENUM (ENUM);



CREATE GLOBAL TEMPORARY TABLE T_TEMP_MASTER
(
 ENUM    NUMBER(10)
)
ON COMMIT PRESERVE ROWS;  

CREATE INDEX I_TEMP_MASTER_ENUM ON T_TEMP_MASTER (ENUM);



CREATE GLOBAL TEMPORARY TABLE T_TEMP_DETAIL
(
 ENUM    NUMBER(10)
)
ON COMMIT PRESERVE ROWS;  

CREATE INDEX I_TEMP_DETAIL_ENUM ON T_TEMP_DETAIL (ENUM);



CREATE GLOBAL TEMPORARY TABLE T_TEMP_RELATION
(
 ENUM_MASTER                              NUMBER(10),
 ENUM_DETAIL                              NUMBER(10),
 LFD_NR_DETAIL                            NUMBER(10)
)
ON COMMIT PRESERVE ROWS;  

CREATE INDEX I_TEMP_RELATION_MASTER ON T_TEMP_RELATION (ENUM_MASTER);
CREATE INDEX I_TEMP_RELATION_DETAIL ON T_TEMP_RELATION (ENUM_DETAIL);
 
 

CREATE GLOBAL TEMPORARY TABLE T_TEMP_DALSAREX_LAYER 
( CVLAYER VARCHAR2(255 BYTE), 
  INDEX_CVLAYER NUMBER
) ON COMMIT PRESERVE ROWS ;
 
CREATE UNIQUE INDEX I_TEMP_DALSAREX_LAYER ON T_TEMP_DALSAREX_LAYER (CVLAYER) ; 



/* Datenverknüpfungen für Integrität erstellen*/
ALTER TABLE T_DESKRIPTOR ADD CONSTRAINT FS_DESKRIPTOR FOREIGN KEY (ENUM) REFERENCES T_ELEMENTE (ENUM) ON DELETE CASCADE ENABLE;
ALTER TABLE T_MASTER ADD CONSTRAINT FS_ELEMENTE FOREIGN KEY (ENUM_MASTER) REFERENCES T_ELEMENTE (ENUM) ON DELETE CASCADE ENABLE;
ALTER TABLE T_ELEMENTE ADD CONSTRAINT FS_LAYER FOREIGN KEY (LAYER_ID) REFERENCES T_LAYER (LAYER_ID) ON DELETE CASCADE ENABLE;
ALTER TABLE T_RELATION ADD CONSTRAINT FS_RELATION_MASTER FOREIGN KEY (ENUM_MASTER) REFERENCES T_ELEMENTE (ENUM) ON DELETE CASCADE ENABLE;
ALTER TABLE T_RELATION ADD CONSTRAINT FS_RELATION_DETAIL FOREIGN KEY (ENUM_DETAIL) REFERENCES T_ELEMENTE (ENUM) ON DELETE CASCADE ENABLE;
ALTER TABLE T_SACHSATZ ADD CONSTRAINT FS_SACHSATZ FOREIGN KEY (ENUM) REFERENCES T_ELEMENTE (ENUM) ON DELETE CASCADE ENABLE;
ALTER TABLE T_POLY_PKT ADD CONSTRAINT FS_POLY_PKT FOREIGN KEY (ENUM) REFERENCES T_ELEMENTE (ENUM) ON DELETE CASCADE ENABLE;

", m_DBBenutzer, m_DBBenutzerVirtuell);

        }

        /// <summary>
        /// Returns grants from the virtual schema ({1}, m_DBBenutzerVirtuell) to the main user
        /// ({0}, m_DBBenutzer) and to the role named R_ followed by that user. For example, with
        /// main user GIS and virtual user GIS_V, the first line becomes GRANT SELECT ON
        /// GIS_V.T_DESKRIPTOR TO R_GIS. The role R_{0} must already exist. The tables must already
        /// exist, so this runs after the DDL from GibTabellenVirtuellSkript.
        /// </summary>
        private string GibRechteVirtuellSkript()
        {
            // Only T_DESKRIPTOR and T_ELEMENTE are granted to the user WITH GRANT OPTION. In
            // Oracle this lets that user pass SELECT on these two tables on to other users or
            // roles. T_LAYER and T_RELATION reach the role only and cannot be passed on this way.
            return string.Format(@"
GRANT SELECT ON {1}.T_DESKRIPTOR TO R_{0};
GRANT SELECT ON {1}.T_ELEMENTE TO R_{0};
GRANT SELECT ON {1}.T_LAYER TO R_{0};
GRANT SELECT ON {1}.T_RELATION TO R_{0};

GRANT SELECT ON {1}.T_DESKRIPTOR TO {0} WITH GRANT OPTION;
GRANT SELECT ON {1}.T_ELEMENTE TO {0} WITH GRANT OPTION;

", m_DBBenutzer, m_DBBenutzerVirtuell);
        }

        /// <summary>
        /// Returns a theme template with four virtual geometry entries and one section that binds
        /// the theme to cvDB VIRTUELL and to a layer. The layer name written here is the same one
        /// stored as LayerName in GibVirtuelleSymboleSQL. If it is changed, both places must change
        /// together.
        /// </summary>
        private string GibThemenVorlage()
        {
            // string.Format is called without arguments. The text comes back unchanged, but it is
            // still parsed for braces, so it must not contain a single { or }.
            return string.Format(@"
VIRTUELL_POLYGON                         = 50100;Tooltip;ja
VIRTUELL_POLYLINIE                       = 50200;Tooltip;ja
VIRTUELL_SYMBOL                          = 50300;Tooltip;ja
VIRTUELL_TEXT                            = 50400;Tooltip;ja



   <2>[Instandhaltung]
      cvDB = VIRTUELL
      Index = 30000
      
      cvLayer = 9000S__-Virtuell_Instandhaltungsarbeiten
");
        }

        /// <summary>
        /// Returns a project control file. Its [DATENMODELL] part adds a menu path that runs the
        /// command cvMgdUDVStarten. Its [SACHINFORMATION] part defines the allowed one-letter codes
        /// for columns 6 and 7 of layer names, one entry per line in the form code = description.
        /// </summary>
        private string GibProjektdatei()
        {
            // The asterisk lines are comment blocks of the control file itself. They are passed
            // through unchanged, as the format string has no placeholders.
            return string.Format(@"
*----------------------------------------------------------------------------------------------*
*                                                                                              *
*                               CyraRia-Projekt-Datei                                          *
*                                                                                              *
* Diese Steuerdatei wird von der CyraRia-Funktion cvProjekt ausgewertet                        *
*                                                                                              *
*----------------------------------------------------------------------------------------------*



[DATENMODELL]

<1>[Versorger Musterstadt - Virtuell]

   <2>[UDV]
      <3>[aus AutoCAD]
         <4>[UDV starten]
            Befehl = cvMgdUDVStarten 
         



*----------------------------------------------------------------------------------------------*
* Erläuterung des Abschnitts [SACHINFORMATION]                                                 *
*                                                                                              *
* In diesem Abschnitt können Sie Sachinformationen definieren, die in bestimmten Spalten des   *
* Layernamens hinterlegt werden.                                                               *
*                                                                                              *
* Für jede Spalte definieren Sie bitte einen Abschnitt. Z.B. für die 5. Spalte  [Spalte_5]     *
* Der Eintrag Thema ist obligatorisch, hier wird die Art der Sachinformation bestimmt.         *
* Durch jeweils einen eigenen Eintrag definieren Sie die zulässigen Werte für die betreffende  *
* Spalte in der Form: Wert = Beschreibung                                                      *
*                                                                                              *
* Änderungen Kern                                                                              *
* Genauigkeit-Einträge M,S,B 20.07.2007 Albers                                                 *
* Herkunft-Einträge    M,G   20.07.2007 Albers                                                 *
*                                                                                              *
*----------------------------------------------------------------------------------------------*

[SACHINFORMATION]

  [Spalte_6]
  Thema = Genauigkeit

    _ = keine Angabe
    M = Messung
    O = Ortung
    U = ungenau
    M = Koordinatenaufmaß  
    S = Skizzenaufmaß    
    B = Bestandsunterlagen 

   [Spalte_7]
   Thema = Herkunft

   _ = keine Angabe
   D = Ingenieurbüro Kern
   B = Versorger Musterdorf
   V = Vermessungsamt
   M = Vermessungsbüro Ostmann 
   G = Vermessungsbüro Brandt

");
        }

        /// <summary>
        /// Returns an AutoCAD script. It loads the ARX file given as {0}, sets the Sparte to
        /// VIRTUELL, runs cvDBSymboleVirtuell, refreshes the Oracle object named on the
        /// cvDbOraTabAkt line, then quits and answers the exit prompt with _Y. Each line is read as
        /// one input to the running command, so the line breaks and the order of lines are part of
        /// the script and must be kept.
        /// </summary>
        private string GibErzeugenSkript()
        {
            // The file name is passed with its quotes included, so the script contains it in
            // quotes, exactly as given after the load option l.
            return string.Format(@"arx
l
{0}
;
cvSparteSetzen
VIRTUELL
;
cvDBSymboleVirtuell
;
; für Instandhaltung MV_IH_GESAMT aktualisieren
; enthält ENums der virtuellen Symbole
; MV wird in der UDV referenziert
cvDbOraTabAkt
Instandhaltung_anstehende_Arbeiten
;
_quit
_Y
", "\"CyraRia2019x64.arx\"");
        }

        /// <summary>
        /// Returns the AutoCAD script that plays out the virtual layer. It uses the same loading
        /// and Sparte steps as GibErzeugenSkript, then runs cvSDFSchreiben for VIRTUELL instead of
        /// creating symbols. It relies on those symbols already existing, which is why the batch
        /// from GibAusspielenBatch calls it last.
        /// </summary>
        private string GibAusspielenSkript()
        {
            // As in GibErzeugenSkript, the final _Y line answers the confirmation that _quit asks
            // for. Without it the batch run would wait at that prompt.
            return string.Format(@"arx
l
{0}
;
cvSparteSetzen
VIRTUELL
;
cvSDFSchreiben
VIRTUELL
;
_quit
_Y
", "\"CyraRia2019x64.arx\"");

        }

        /// <summary>
        /// Returns a batch file with six steps filled into {0} to {5} in a fixed order. Steps {0},
        /// {1}, {3} and {4} begin with REM, so cmd treats them as remarks. Only {2}, creating the
        /// virtual symbols, and {5}, playing them out, start acad.exe. The relative paths with ..\\
        /// resolve against the batch's working directory.
        /// </summary>
        private string GibAusspielenBatch()
        {
            // Each argument is a C# regular string, so \\ becomes one backslash and \" becomes a
            // quote in the batch text. For example, the {0} argument ends up as REM followed by a
            // quoted path that begins with ..\..\System. Creating the symbols must come before
            // playing them out, which is why {2} is placed ahead of {5}.
            return string.Format(@"
REM *** DB Rechte setzen
{0}

REM *** Fachschalen-Parameter nach ORACLE exportieren
{1}



REM *** virtuelle Symbole erzeugen - NEU
{2}



REM *** SQLite-Ausspielung
{3}

REM *** cvDALSAREXThemen
{4}



REM *** virtuelle Symbole ausspielen - NEU
{5}"
,"REM \"..\\..\\System\\bin\\cvUDV\\DBRechteSetzen.exe\""
,"REM \"..\\..\\System\\bin\\cvUDV_x64\\cvOracleExportFachschalenPara.exe\""
,"\"C:\\Program Files\\Autodesk\\AutoCAD 2019\\acad.exe\" / b \"SDF3 - Ausspielen\\SDF3Ausspielen_VirtuelleSymboleErzeugen_2019\""
,"REM \"..\\..\\System\\bin\\cvUDV\\cvUDVSQLiteExport.exe\""
,"REM \"C:\\Program Files\\Autodesk\\AutoCAD 2019\\acad.exe\" / b \"SDF3 - Ausspielen\\SDF3Ausspielen_DALSAREXThemen_2019\""
,"\"C:\\Program Files\\Autodesk\\AutoCAD 2019\\acad.exe\" / b \"SDF3 - Ausspielen\\SDF3Ausspielen_Virtuell_2019\"");
        }

        /// <summary>
        /// Returns the fixed list of manual steps that remain after setup. The list includes the
        /// grant on V_IH_GESAMT, the view read by the query in GibVirtuelleSymboleSQL.
        /// </summary>
        private string GibTodoText()
        {
            // Because string.Format has no arguments here, the text is returned as written. Any
            // brace added to it would have to be doubled.
            return string.Format(@"Folgende Schritte sind noch zu tun:
1. Die Themen müssen ausgespielt werden
2. Die PointRules und PointDefs müssen in der cvMapGuide.mdb eingetragen werden
3. GRANT SELECT ON V_IH_GESAMT to R_XXX_SACHINFO
");
        }

        /// <summary>
        /// Returns one INSERT into T_Symbole_Virtuell that registers the virtual symbol layer for
        /// maintenance work. Its stored SQL reads the view V_IH_GESAMT in the schema of
        /// m_DBBenutzer, placeholder {0}. The identifiers are quoted with backticks, so this text
        /// is meant for a database that accepts that quoting, not for Oracle. It also means the
        /// stored query's own literals must not contain a brace, because of string.Format.
        /// </summary>
        private string GibVirtuelleSymboleSQL()
        {
            // Inside the stored query, each '' closes and reopens the outer SQL string literal, so
            // the query that is saved contains ';' as the separator. For example, the values
            // Wasser, Schieber, S1 and Pruefen give the DeskriptorWert Wasser;Schieber;S1;Pruefen.
            // Rows with a null XA or YA are dropped, so every symbol gets a Rechtswert and a
            // Hochwert.
            return string.Format(@"
INSERT INTO `T_Symbole_Virtuell` (`Name`,`DeskriptorName`,`LayerName`,`BlockName`,`SQL`,`Sparte`,`aktiv`,`Bemerkungen`) VALUES ('Instandhaltungsarbeiten','V_IH_ARBEIT','9000S__-Virtuell_Instandhaltungsarbeiten','CVSYM_VIRT_IH_ARBEIT','SELECT DISTINCT
 UDV_Gewerk || '';'' || UDV_ObjektArt || '';'' || UDV_ObjektName || '';'' || Arbeit as DeskriptorWert,
 UDV_Objekt_XA as Rechtswert,
 UDV_Objekt_YA as Hochwert
FROM
 {0}.V_IH_GESAMT
WHERE
 UDV_Objekt_XA IS NOT NULL
 AND UDV_Objekt_YA IS NOT NULL','VIRTUELL',1,NULL)

",m_DBBenutzer);
        }

        /// <summary>
        /// Returns five INSERTs into T_AllgemeinePara under THEMA SPARTE_VIRTUELL. Placeholder {0},
        /// m_DBBenutzerVirtuell, fills both the ORACLE-BENUTZER and the ORACLE-PASSWORT rows. The
        /// two directory parameters are inserted with an empty value.
        /// </summary>
        private string GibSparteSQL()
        {
            // Id is inserted as NULL, and Gefroren and Plotten as 0, in every row. The connection
            // string row is the same for every setup, as it contains no placeholder.
            return string.Format(@"
INSERT INTO `T_AllgemeinePara` (`THEMA`,`PARAMETERNAME`,`PARAMETERWERT`,`BEMERKUNG`,`Id`,`Gefroren`,`Plotten`) VALUES ('SPARTE_VIRTUELL','~SDF-VERZEICHNIS','','Verzeichnis für MapGuide-Dateien',NULL,0,0);
INSERT INTO `T_AllgemeinePara` (`THEMA`,`PARAMETERNAME`,`PARAMETERWERT`,`BEMERKUNG`,`Id`,`Gefroren`,`Plotten`) VALUES ('SPARTE_VIRTUELL','~SDF-VERZEICHNIS_SYVELIO','','Verzeichnis für MapGuide-Dateien',NULL,0,0);
INSERT INTO `T_AllgemeinePara` (`THEMA`,`PARAMETERNAME`,`PARAMETERWERT`,`BEMERKUNG`,`Id`,`Gefroren`,`Plotten`) VALUES ('SPARTE_VIRTUELL','ORACLE-BENUTZER','{0}','Anmeldename',NULL,0,0);
INSERT INTO `T_AllgemeinePara` (`THEMA`,`PARAMETERNAME`,`PARAMETERWERT`,`BEMERKUNG`,`Id`,`Gefroren`,`Plotten`) VALUES ('SPARTE_VIRTUELL','ORACLE-PASSWORT','{0}','Passwort',NULL,0,0);
INSERT INTO `T_AllgemeinePara` (`THEMA`,`PARAMETERNAME`,`PARAMETERWERT`,`BEMERKUNG`,`Id`,`Gefroren`,`Plotten`) VALUES ('SPARTE_VIRTUELL','ORACLE-VERBINDUNGSSTRING','Provider=OraOLEDB.Oracle.1;Persist Security Info=False;Data Source=cyraria','Verbindungsstring für ADO-Connection',NULL,0,0);

",m_DBBenutzerVirtuell);
        }
    }
}
