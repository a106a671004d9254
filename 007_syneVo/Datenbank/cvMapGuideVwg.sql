
CREATE TABLE T_Projekte (
  ProjektId GUID DEFAULT GenGUID() PRIMARY KEY,
  ProjektName TEXT(255),
  Verzeichnis TEXT(255),
  Beschreibung MEMO
);

CREATE TABLE T_Benutzer (
  BenutzerId GUID DEFAULT GenGUID() PRIMARY KEY,
  BenutzerName TEXT(255),
  Passwort TEXT(255),
  PasswortTemp TEXT(255),
  Nachname TEXT(255),
  Vorname TEXT(255),
  Geburtsdatum DATETIME,
  Firma TEXT(255),
  Abteilung TEXT(255),
  EMail TEXT(255),
  AngelegtAm DATETIME
);

CREATE TABLE T_Rechte (
  RechteId GUID DEFAULT GenGUID() PRIMARY KEY,
  RechteName TEXT(255),
  Bemerkung MEMO,
  GruppenName TEXT(255)
);

CREATE TABLE T_Rechte_Gruppen (
  GruppenId GUID DEFAULT GenGUID() PRIMARY KEY,
  GruppenName TEXT(255),
  Bemerkung MEMO,
  ProjektId GUID
);

CREATE TABLE T_Rechte_Gruppen_Rechte (
  GruppenId GUID,
  RechteArt TEXT(50),
  RechteId TEXT(255),
  Wert LONG
);

CREATE TABLE T_Anmerkung_Gruppen (
  GruppenId GUID DEFAULT GenGUID() PRIMARY KEY,
  GruppenName TEXT(255),
  Beschreibung MEMO
);

CREATE TABLE T_Anmerkung_Gruppen_Zuweisung (
  ZuweisungId GUID DEFAULT GenGUID() PRIMARY KEY,
  GruppenId GUID,
  Ebene TEXT(50),
  ObjektId GUID
);

CREATE TABLE T_Projekte_Benutzer (
  ProjektBenutzerId GUID DEFAULT GenGUID() PRIMARY KEY,
  ProjektId GUID,
  BenutzerId GUID,
  GruppenId GUID,
  SichtId GUID,
  IstStandardprojekt BIT
);

CREATE TABLE T_Projekte_Parameter (
  Id GUID DEFAULT GenGUID() PRIMARY KEY,
  ParameterId TEXT(255),
  ProjektId GUID,
  Wert MEMO,
  Beschreibung MEMO
);

CREATE TABLE T_Vwg_AllgemeinePara (
  ParameterId TEXT(255) PRIMARY KEY,
  Wert MEMO,
  Beschreibung MEMO
);

CREATE TABLE T_Express_Ebene (
  ProjektId GUID,
  EbeneId TEXT(255),
  EbeneName TEXT(255)
);

CREATE TABLE T_Themen (
  ProjektId GUID,
  Struktur TEXT(255),
  Pfad TEXT(255),
  Name TEXT(255),
  IstOrdner BIT,
  IstSichtbar BIT
);

CREATE TABLE T_Sichten (
  SichtId GUID DEFAULT GenGUID() PRIMARY KEY,
  ProjektId GUID NOT NULL,
  SichtName VARCHAR(255) NOT NULL
);

CREATE UNIQUE INDEX Sicht ON T_Sichten (ProjektId, SichtName);

CREATE TABLE T_Sichten_Themenpfade (
  PfadId GUID DEFAULT GenGUID() PRIMARY KEY,
  SichtId VARCHAR(255),
  Pfad VARCHAR(255)
);

CREATE UNIQUE INDEX Pfad ON T_Sichten_Themenpfade (Pfad, SichtId);

CREATE TABLE T_ViewPfade (
  ViewName TEXT(255) PRIMARY KEY,
  Pfad MEMO,
  ProjektId GUID
);

CREATE VIEW V_SachdatenTabellen_Dummy AS SELECT '' AS Id, '' AS Titel, '' AS MutterId, '' AS DALSAREX_ENumFeld, '' AS DALSAREX_SDFName, '' AS DALSAREX_RechtswertFeld, '' AS DALSAREX_HochwertFeld, 0 AS DALSAREX_SQLiteExport, 0 AS DALSAREX_Navigierbar, 0 AS DALSAREX_Analysierbar, 0 AS DokuAnhaengen, '-1' AS ProjektId;

CREATE VIEW V_SachdatenFeldgruppen_Dummy AS SELECT '' AS TabellenId, '' AS FeldGruppe, '-1' AS ProjektId;

CREATE VIEW V_Themen_Dummy AS SELECT '' AS Struktur, '' AS Pfad, '' AS Name, 0 AS IstOrdner, 0 AS IstSichtbar, '-1' AS ProjektId;

CREATE VIEW V_Sichten_Dummy AS SELECT '' AS SichtName, '-1' AS ProjektId;

CREATE PROCEDURE cvUDV_T_Sachdaten_Tabellen AS SELECT * FROM V_SachdatenTabellen_Dummy ORDER BY ProjektId, Id;

CREATE PROCEDURE cvUDV_T_Sachdaten_Feldgruppen AS SELECT * FROM V_SachdatenFeldgruppen_Dummy ORDER BY ProjektId, TabellenId, FeldGruppe;

CREATE PROCEDURE cvMapGuide_T_Vwg_DALSAREX_ThemenStruktur AS SELECT * FROM V_Themen_Dummy ORDER BY ProjektId, Struktur;

CREATE PROCEDURE cvMapGuideAdmin_T_Sicht AS SELECT * FROM V_Sichten_Dummy ORDER BY ProjektId, SichtName;

CREATE VIEW V_SachdatenTabellenProjekte AS SELECT DISTINCT ProjektId, 'ja' AS Eingebunden FROM T_ViewPfade WHERE Left(ViewName, 20) = 'V_SachdatenTabellen_';

CREATE VIEW V_ThemenProjekte AS SELECT DISTINCT ProjektId, 'ja' AS Eingebunden FROM T_ViewPfade WHERE Left(ViewName, 9) = 'V_Themen_';
