
CREATE TABLE T_Allgemeine_Parameter (
  Name TEXT(255) PRIMARY KEY,
  Wert MEMO,
  Bemerkungen MEMO
);

CREATE TABLE T_Dolmetscher (
  Kontext TEXT(255),
  Deutsch MEMO,
  Englisch MEMO
);

CREATE TABLE T_Sachdaten_Tabellen (
  `Id` TEXT(255) PRIMARY KEY,
  `Titel` TEXT(255),
  `Bezeichner` TEXT(255),
  `Bezeichner_Mz` TEXT(255),
  `ObjektBezeichner` TEXT(255),
  `Datenquelle` TEXT(255),
  `Tabelle` TEXT(255),
  `SQL` MEMO,
  `SQL_Alternativ` MEMO,
  `SQL_Neu` MEMO,
  `SQL_Neu_Alternativ` MEMO,
  `SQL_Neu_Nachbereitung` MEMO,
  `MutterId` TEXT(255),
  `MutterIdFeld` TEXT(255),
  `SQL_MutterIdKlausel` MEMO,
  `SchlüsselFeld` TEXT(255),
  `BezeichnerFeld` TEXT(255),
  `BezeichnerLangFeld` TEXT(255),
  `BezeichnerPfadFeld` TEXT(255),
  `DeskriptorFeld` TEXT(255),
  `NurLesen` BIT DEFAULT 0,
  `StartFilter` MEMO,
  `DALSAREX_ENumFeld` TEXT(255),
  `DALSAREX_SYVELIOFormularFeld` TEXT(255),
  `DALSAREX_FeatureClass` TEXT(255),
  `DALSAREX_SDFName` TEXT(255),
  `DALSAREX_RechtswertFeld` TEXT(255),
  `DALSAREX_HochwertFeld` TEXT(255),
  `DALSAREX_ToolTipFeld` TEXT(255),
  `DALSAREX_LabelFeld` TEXT(255),
  `DALSAREX_SQLiteExport` BIT DEFAULT 0,
  `Datenquelle_Alternativ` TEXT(255),
  `SQL_Neu_Nachbereitung_Alternativ` MEMO,
  `Tabelle_Alternativ` TEXT(255),
  `UTab_SortierIndex` LONG,
  `DALSAREX_ENum2Feld` TEXT(255),
  `Bemerkung` MEMO,
  `TempTabelleErzeugen` BIT DEFAULT 0,
  `SQLiteTabellenName` TEXT(255),
  `alsUnterTabelleLoeschen` BIT DEFAULT 0,
  `DALSAREX_LayernameFeld` TEXT(255),
  `DokuAnhaengen` BIT DEFAULT 0,
  `DALSAREX_Navigierbar` BIT DEFAULT 0,
  `DALSAREX_Analysierbar` BIT DEFAULT 0,
  `SQLVorLadenDerTabelle` MEMO,
  `SQL_MutterIdKlausel_Alternativ` MEMO,
  `DeskriptorName` TEXT(255),
  `DeskriptorName1` TEXT(255),
  `GeheZuTabelleFeld` TEXT(255),
  `GeheZuDatensatzFeld` TEXT(255),
  `GeheZuKontextmenuEintrag` TEXT(255),
  `StartFarbschema` TEXT(255),
  `FilterOrderBy` MEMO,
  `FunktionNachDatensatzNeu` TEXT(255),
  `App_Export` BIT DEFAULT 0,
  `App_ExportBereiche` TEXT(255),
  `App_GruppenName` TEXT(255),
  `App_ObjektBezeichnung` TEXT(255),
  `App_FormularName` TEXT(255),
  `App_IdFeld` TEXT(255),
  `App_ObjektFeld` TEXT(255),
  `App_ObjektBezeichnungFeld` TEXT(255),
  `App_ObjektTyp` TEXT(255),
  `App_ObjektStruktur` TEXT(255),
  `App_ObjektTrenner` TEXT(255),
  `App_SQLnachImport` MEMO,
  `App_BezeichnerSQL` MEMO,
  `App_ImportIndex` LONG,
  `App_ObjekteNachEntfernung` BIT DEFAULT 0,
  `App_FormularName_PDF` TEXT(255),
  `App_PDFErzeugen` BIT DEFAULT 0,
  `App_Herkunft` TEXT(255),
  `App_HerkunftReferenzTabellenId` TEXT(255),
  `WebUDV` BIT DEFAULT 0,
  `App_FunktionNachImport` TEXT(255),
  `Historisierung_aktiv` BIT DEFAULT 0,
  `Historisierung_Menue_anzeigen` BIT DEFAULT 0,
  `Tabelle_Historisierung` TEXT(255),
  `Datenquelle_Historisierung` TEXT(255),
  `Tabelle_Archivierung` TEXT(255),
  `Tabelle_Schnappschuss` TEXT(255),
  `Schnappschuesse_erstellen` BIT DEFAULT 0,
  `Schnappschuesse_aktuell_halten` BIT DEFAULT 0,
  `WertArt_Schnappschuss` TEXT(255),
  `SonderfunktionenVorHistorisierung` MEMO,
  `SonderfunktionenNachHistorisierung` MEMO,
  `SonderfunktionenVorLadenDerTabelle` MEMO,
  `SonderfunktionenVorLadenDerTabelle_Intervall` LONG,
  `StandardFarbschema` BIT DEFAULT 0,
  `Standardsonderfunktion` TEXT(255),
  `DatensatzAnzeigeSQL` MEMO,
  `mv_abhaengigkeiten` MEMO,
  `mv_abhaengigkeiten_warnung` BIT DEFAULT 0
);

CREATE TABLE T_Sachdaten_Felder (
  `Id` COUNTER PRIMARY KEY,
  `TabellenId` TEXT(255),
  `FeldName` TEXT(255),
  `FeldTyp` TEXT(255),
  `FeldGruppe` TEXT(255),
  `FeldIndex` LONG DEFAULT 0,
  `FeldAlias` TEXT(255),
  `FeldBeschreibung` MEMO,
  `Format` TEXT(255),
  `fixiert` BIT DEFAULT 0,
  `editierbar` BIT DEFAULT 0,
  `sichtbar` BIT DEFAULT 0,
  `NichtLeer` BIT DEFAULT 0,
  `gruppierbar` BIT DEFAULT 0,
  `AggregatFunktion` TEXT(255),
  `Steuerelement` TEXT(255),
  `Auswahl_SQL` MEMO,
  `Auswahl_MutterIdKlausel` MEMO,
  `Referenz_SQL` MEMO,
  `Referenz_MutterIdKlausel` MEMO,
  `Valid_SQL` MEMO,
  `Valid_Meldung` TEXT(255),
  `Update_SQL` MEMO,
  `SuchIndex` LONG DEFAULT 0,
  `Auswahl_SQL_Alternativ` MEMO,
  `Referenz_SQL_Alternativ` MEMO,
  `Valid_SQL_Alternativ` MEMO,
  `Update_SQL_Alternativ` MEMO,
  `Auswahl_MutterIdKlausel_Alternativ` MEMO,
  `Referenz_MutterIdKlausel_Alternativ` MEMO,
  `AutoRefresh` BIT DEFAULT 0,
  `UnsichtbarBasisversion` BIT DEFAULT 0,
  `Bemerkung` MEMO,
  `IdKlausel` MEMO,
  `IdKlausel_Alternativ` MEMO,
  `UpdateMehrereSQLs` BIT DEFAULT 0,
  `AbweichendeDatenquelle` TEXT(255),
  `App_FeldAlias` TEXT(255),
  `App_FeldGruppe` TEXT(255),
  `App_FeldIndex` LONG DEFAULT 0,
  `App_sichtbar` BIT DEFAULT 0,
  `App_NichtLeer` BIT DEFAULT 0,
  `App_PlatzhalterText` TEXT(255),
  `App_Standardwert` TEXT(255),
  `App_Steuerelement` TEXT(255),
  `App_Anordnung` TEXT(255),
  `App_AutomatischFuellen` TEXT(255),
  `App_Zuordnung` TEXT(255),
  `App_UeberschriftFormat` TEXT(255),
  `App_UeberschriftGroesse` LONG DEFAULT 0,
  `App_ZeilenumbruchZeichen` TEXT(255),
  `App_Suchfeld` BIT DEFAULT 0,
  `App_Barcodescanner` BIT DEFAULT 0,
  `Tabelle_Alternativ` TEXT(255),
  `SQL_Neu_Nachbereitung_Alternativ` MEMO,
  `Bemerkung1` MEMO,
  `TempTabelleErzeugen` BIT DEFAULT 0
);

CREATE TABLE T_Sachdaten_Felder_Hierarchie (
  Id COUNTER PRIMARY KEY,
  TabellenId TEXT(255),
  FeldName TEXT(255),
  Name TEXT(255),
  Stufe LONG,
  SQL_Auswahl MEMO,
  SQL_Auswahl_Alternativ MEMO,
  SQL_Referenz MEMO,
  SQL_Referenz_Alternativ MEMO,
  Historie_SQL_Auswahl MEMO,
  Historie_ReferenzFeld TEXT(255)
);

CREATE TABLE T_Sachdaten_Pruefungen (
  Id COUNTER PRIMARY KEY,
  TabellenId TEXT(255),
  LfdeNr LONG,
  Art TEXT(255),
  Aktion TEXT(255),
  Meldung MEMO,
  `SQL` MEMO,
  SQL_Alternativ MEMO
);

CREATE TABLE T_Untertabellen_Referenzen (
  Id TEXT(255) PRIMARY KEY,
  Id_Muttertabelle TEXT(255),
  Id_Untertabelle TEXT(255),
  UTab_SortierIndex LONG
);

CREATE TABLE T_Tabellen_Struktur (
  Struktur TEXT(255) PRIMARY KEY,
  Titel TEXT(255),
  Tabelle TEXT(255),
  Ausblenden BIT DEFAULT 0
);

CREATE TABLE T_Daten_Provider (
  Name TEXT(255) PRIMARY KEY,
  Provider TEXT(255),
  VerbindungsString MEMO,
  DBMS TEXT(255),
  Bemerkungen MEMO
);

CREATE TABLE T_Daten_Quellen (
  Name TEXT(255) PRIMARY KEY,
  Provider TEXT(255),
  Datenquelle MEMO,
  Anmeldename TEXT(255),
  Kennwort TEXT(255),
  SQLNachVerbindung MEMO,
  ist_aktualisierbar BIT DEFAULT 0,
  Bemerkungen MEMO
);

CREATE TABLE T_Vwg_Rechte (
  AnmeldeName TEXT(255) PRIMARY KEY,
  BenutzerKlarname TEXT(255),
  Bereich TEXT(255),
  TabellenEinblenden MEMO,
  TabellenAusblenden MEMO,
  TabellenSchreiben MEMO,
  TabellenLesen MEMO,
  DokuVwgSchreiben MEMO,
  StartTabelle TEXT(255),
  App_Datenaustausch_aktiv BIT DEFAULT 0,
  verschluesselte_dokus_oeffnen BIT DEFAULT 0,
  Bemerkung MEMO
);

CREATE TABLE T_Vwg_Rechte_Tabellen (
  IdGuid TEXT(38) PRIMARY KEY,
  AnmeldeName TEXT(255),
  TabellenId TEXT(255),
  DatensaetzeAnlegen BIT DEFAULT 0,
  DatensaetzeLoeschen BIT DEFAULT 0
);

CREATE TABLE T_Vwg_Rechte_Tabellen_Felder (
  IdTabelle TEXT(38),
  Feld TEXT(255),
  Editierbar TEXT(10),
  Sichtbar TEXT(10),
  Entfernen BIT DEFAULT 0
);

CREATE TABLE T_SQLite_Nachbereitung (
  Id COUNTER PRIMARY KEY,
  id_tabelle TEXT(255),
  `sql` MEMO,
  reihenfolge LONG
);

CREATE TABLE T_Vwg_Abgleich_Kunde (
  ID_GUID TEXT(38) PRIMARY KEY,
  THEMA TEXT(255),
  TABELLE TEXT(255),
  FELDER TEXT(255),
  RICHTUNG TEXT(50),
  VOLLSTAENDIG BIT,
  AKTIV BIT,
  DATUM DATETIME,
  STATUS TEXT(50),
  LOG MEMO
);

CREATE TABLE T_Vwg_Filter (
  Id COUNTER PRIMARY KEY,
  TabellenId TEXT(255),
  Name TEXT(255),
  `SQL` MEMO,
  SQL_Alternativ MEMO
);

CREATE TABLE T_Vwg_Sonderfunktionen (
  Id COUNTER PRIMARY KEY,
  TabellenId TEXT(255),
  Pfad TEXT(255),
  FunktionsId TEXT(255),
  Beschreibung MEMO,
  Bemerkungen MEMO
);

CREATE TABLE T_Vwg_Berichte (
  Id COUNTER PRIMARY KEY,
  TabellenId TEXT(255),
  Name TEXT(255),
  Pfad MEMO,
  BerichtId TEXT(255),
  Beschreibung MEMO,
  Bemerkungen MEMO
);

CREATE TABLE T_Vwg_Farbschema_Standard (
  Id COUNTER PRIMARY KEY,
  TabellenId TEXT(255),
  SchemaId LONG,
  FeldGruppe TEXT(255),
  SortierIndex LONG,
  Farbe TEXT(255)
);

CREATE TABLE T_Vwg_Farbschema (
  Id COUNTER PRIMARY KEY,
  SchemaId LONG,
  SortierIndex LONG,
  WertArt TEXT(255),
  WertUnten TEXT(255),
  WertUntenEinschliessen BIT DEFAULT 0,
  WertOben TEXT(255),
  WertObenEinschliessen BIT DEFAULT 0,
  Farbe TEXT(255),
  Bemerkung MEMO
);

CREATE TABLE T_Vwg_Farbschemata_Zuordnung (
  Id COUNTER PRIMARY KEY,
  FeldId LONG,
  Pfad TEXT(255),
  SchemaId LONG,
  Art TEXT(255),
  Beschreibung MEMO,
  Bemerkungen MEMO
);

CREATE TABLE T_Vwg_Referenzdokumente_Verknuepfungen (
  Id COUNTER PRIMARY KEY,
  DateiName TEXT(255),
  UDVBezeichnerPfad MEMO,
  Aktion TEXT(255),
  Bemerkungen MEMO
);

CREATE TABLE T_Mobil_Themen_Tabs_Udv (
  id_thema LONG,
  UdvTabId TEXT(255)
);

CREATE TABLE T_Vwg_DataGrid_Spalten (
  AnmeldeName TEXT(255),
  TabellenId TEXT(255),
  FeldAlias TEXT(255),
  Width DOUBLE,
  DisplayIndex LONG,
  Visible BIT DEFAULT 1
);

CREATE TABLE T_Vwg_App_Feldbedingungen (
  Id COUNTER PRIMARY KEY,
  BedingungId TEXT(255),
  SortierIndex LONG DEFAULT 0,
  WertArt TEXT(255),
  WertUnten TEXT(255),
  WertUntenEinschliessen BIT DEFAULT 0,
  WertOben TEXT(255),
  WertObenEinschliessen BIT DEFAULT 0,
  Farbe TEXT(255)
);

CREATE TABLE T_Vwg_App_Feldbedingungen_Zuordnung (
  Id COUNTER PRIMARY KEY,
  FeldId LONG,
  ZielFeldId LONG,
  BedingungId TEXT(255),
  Art TEXT(255),
  Beschreibung MEMO,
  Bemerkungen MEMO
);

CREATE TABLE T_Vwg_AppBereiche (
  Bereich TEXT(255) PRIMARY KEY,
  AusspielungDeaktivieren BIT DEFAULT 0
);

CREATE TABLE T_Vwg_AppBereiche_Parameter (
  Bereich TEXT(255),
  Name TEXT(255),
  Wert MEMO,
  Bemerkungen MEMO
);

CREATE TABLE T_Vwg_AppBenutzer (
  BenutzerName TEXT(255) PRIMARY KEY,
  Passwort TEXT(255),
  Nachname TEXT(255),
  Vorname TEXT(255),
  Ablaufdatum DATETIME,
  SpeichernUndUpload BIT DEFAULT 0,
  AbgleichImHintergrund BIT DEFAULT 0,
  Bereiche TEXT(255),
  PasswortAenderungDatum TEXT(255)
);

CREATE TABLE T_Vwg_AppBenutzer_AppAusblenden (
  BenutzerName TEXT(255),
  Tabelle TEXT(255)
);

CREATE TABLE T_Vwg_AppExporteImporte (
  Id COUNTER PRIMARY KEY,
  Datum DATETIME,
  Art TEXT(255),
  Datei TEXT(255),
  Status TEXT(255),
  Protokoll MEMO
);

CREATE TABLE T_Vwg_AppObjekte (
  ObjektTyp TEXT(255),
  `SQL` MEMO,
  Datenquelle TEXT(255),
  ObjektHierarchie BIT DEFAULT 0,
  DatenSQL MEMO
);

CREATE TABLE T_Vwg_AppObjekte_Daten (
  ObjektTyp TEXT(255),
  Thema TEXT(255),
  `SQL` MEMO,
  Datenquelle TEXT(255)
);

CREATE TABLE T_Vwg_AppObjekte_Filter (
  ObjektTyp TEXT(255),
  TabellenId TEXT(255),
  Filter TEXT(255),
  `SQL` MEMO
);

CREATE TABLE T_Vwg_AppParameter (
  Name TEXT(255),
  Wert MEMO,
  TabellenId TEXT(255)
);

CREATE TABLE T_Vwg_AppDokuImport (
  TabellenId TEXT(255),
  UDVTabId TEXT(255),
  UDVBezeichnerPfad MEMO,
  ImportAktiv BIT DEFAULT 0,
  Spaltenname TEXT(255),
  DateiPraefix TEXT(255),
  Ordner TEXT(255),
  Bezeichnung TEXT(255),
  ErstelltAm TEXT(255),
  ErfasstAm TEXT(255),
  ErfasstVon TEXT(255),
  Bemerkung MEMO,
  UDVVerweis TEXT(255),
  UDVSchluesselFeld TEXT(255),
  UDVSchluesselWert TEXT(255),
  ObjektBezeichner TEXT(255)
);

CREATE TABLE T_Vwg_DokuImportKonfiguration (
  Id COUNTER PRIMARY KEY,
  TabellenId TEXT(255),
  Thema TEXT(255),
  Wert MEMO
);

CREATE TABLE T_Vwg_DokuImportBeschreibungen (
  Id COUNTER PRIMARY KEY,
  TabellenId TEXT(255),
  Teilstring TEXT(255),
  Beschreibung TEXT(255)
);

CREATE TABLE T_Vwg_Dokumentenfunktionen (
  Id COUNTER PRIMARY KEY,
  Aktiv BIT DEFAULT 0,
  Thema TEXT(255),
  Beschreibung TEXT(255),
  Funktion TEXT(255),
  Datenquelle TEXT(255),
  SelectSQL MEMO,
  SQLs MEMO,
  Zyklus LONG,
  QuelleDatei MEMO,
  ZielDatei MEMO,
  QuelleUDVTabId MEMO,
  ZielUDVTabId MEMO,
  QuelleUDVBezeichnerPfad MEMO,
  ZielUDVBezeichnerPfad MEMO,
  QuelleOrdner MEMO,
  ZielOrdner MEMO,
  QuelleBezeichnung MEMO,
  ZielBezeichnung MEMO,
  QuelleErstelltAm MEMO,
  ZielErstelltAm MEMO,
  QuelleErfasstAm MEMO,
  ZielErfasstAm MEMO,
  QuelleErfasstVon MEMO,
  ZielErfasstVon MEMO,
  QuelleBemerkung MEMO,
  ZielBemerkung MEMO,
  QuelleUDVVerweis MEMO,
  ZielUDVVerweis MEMO,
  QuelleUDVSchluesselFeld MEMO,
  ZielUDVSchluesselFeld MEMO,
  QuelleUDVSchluesselWert MEMO,
  ZielUDVSchluesselWert MEMO,
  QuelleObjektBezeichner MEMO,
  ZielObjektBezeichner MEMO
);

CREATE TABLE T_Vwg_Dokumentenfunktionen_Log (
  Id COUNTER PRIMARY KEY,
  IdFunktion LONG,
  Datum DATETIME,
  DokuSQLs MEMO,
  DateienKopiert MEMO,
  DateienGeloescht MEMO,
  SQLs MEMO,
  Status TEXT(255),
  Protokoll MEMO
);

CREATE TABLE T_Vwg_Bezeichnerpfade (
  IdGuid TEXT(255) PRIMARY KEY,
  UDVTabelle TEXT(255),
  PruefungDatenquelle TEXT(255),
  PruefungSQL MEMO
);

CREATE TABLE T_Vwg_Bezeichnerpfade_Umbuchungen (
  IdUmbuchung TEXT(255),
  Nummer LONG,
  Datum DATETIME,
  UpdateSQLs MEMO,
  RollbackSQLs MEMO,
  Log MEMO
);

CREATE TABLE T_Vwg_ZIPExporte (
  ID_GUID TEXT(50) PRIMARY KEY,
  Bezeichnung TEXT(255),
  DateiName TEXT(255),
  Verzeichnis MEMO,
  VerzeichnisSYVELIO MEMO
);

CREATE TABLE T_Vwg_ZIPExporte_Dateien (
  ID_GUID TEXT(50) PRIMARY KEY,
  ID_EXPORT TEXT(50),
  Dateien TEXT(255),
  Quellverzeichnis MEMO,
  QuellverzeichnisSYVELIO MEMO,
  Zielverzeichnis TEXT(255)
);

CREATE TABLE T_Vwg_DBRechte (
  Id COUNTER PRIMARY KEY,
  Datenquelle TEXT(255),
  `SQL` MEMO,
  Log MEMO
);

CREATE TABLE T_Vwg_DBRechteLog (
  Id COUNTER PRIMARY KEY,
  Datum DATETIME,
  Status TEXT(50),
  Log MEMO
);

CREATE TABLE T_Vwg_MaterialisierteSichten (
  Id LONG PRIMARY KEY,
  Thema TEXT(255),
  Prioritaet LONG,
  Datenquelle TEXT(255),
  Sicht TEXT(255),
  SQLs MEMO,
  Art TEXT(50),
  Zyklus TEXT(50),
  Datum DATETIME,
  Dauer DOUBLE,
  Stand TEXT(50),
  Log MEMO
);

CREATE TABLE t_verknuepfte_tabellen (
  id_mastertabelle TEXT(255),
  id_detailtabelle TEXT(255),
  bezugsfeld_in_master TEXT(255),
  bezugsfeld_in_detail TEXT(255)
);

CREATE TABLE t_verknuepfte_tabellen_konstellationen (
  id LONG PRIMARY KEY,
  name TEXT(255),
  id_mastertabelle TEXT(255),
  mastertabelle_spaltenkonfiguration TEXT(255),
  mastertabelle_fenster_x LONG,
  mastertabelle_fenster_y LONG,
  mastertabelle_fenster_breite LONG,
  mastertabelle_fenster_hoehe LONG,
  mastertabelle_fenster_maximiert BIT DEFAULT 0
);

CREATE TABLE t_verknuepfte_tabellen_konstellationen_detailtabellen (
  id LONG PRIMARY KEY,
  id_konstellation LONG,
  id_detailtabelle TEXT(255),
  detailtabelle_spaltenkonfiguration TEXT(255),
  detailtabelle_fenster_x LONG,
  detailtabelle_fenster_y LONG,
  detailtabelle_fenster_breite LONG,
  detailtabelle_fenster_hoehe LONG,
  detailtabelle_fenster_maximiert BIT DEFAULT 0
);

CREATE TABLE t_filter_referenzen (
  id_tabelle TEXT(255),
  id_referenztabelle TEXT(255)
);

INSERT INTO T_Allgemeine_Parameter (Name, Wert, Bemerkungen) VALUES ('Parameter > Version', '91', 'Version der Parameter-Datenbank (FormHaupt.m_ParameterVersionProgramm)');
INSERT INTO T_Allgemeine_Parameter (Name, Wert, Bemerkungen) VALUES ('Kunde > Name', 'syneVo', 'Name des Kunden (Fenstertitel, Ordner der Kundeneinstellungen)');
INSERT INTO T_Allgemeine_Parameter (Name, Wert, Bemerkungen) VALUES ('Kunde > Einstellungen > MdbErstellen', 'CREATE TABLE T_Vwg_DataGrid_Spalten ( AnmeldeName TEXT(255), TabellenId TEXT(255), FeldAlias TEXT(255), Width DOUBLE, DisplayIndex LONG, Visible BIT )#CREATE TABLE T_Form_Einstellungen ( AnmeldeName TEXT(255), FormName TEXT(255), ParaName TEXT(255), ParaWert TEXT(255) )', 'Tabellen der Datenbank mit den Kundeneinstellungen, durch # getrennt');
INSERT INTO T_Vwg_Rechte (AnmeldeName, BenutzerKlarname, Bereich, TabellenEinblenden, TabellenAusblenden, TabellenSchreiben, TabellenLesen, DokuVwgSchreiben, StartTabelle, App_Datenaustausch_aktiv) VALUES ('Standard', 'Standardanwender', '', '', '', '', '', '', '', FALSE);
INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS, Bemerkungen) VALUES ('Access', 'System.Data.OleDb', '^JetProvider;Data Source=^Datenquelle;Persist Security Info=False', 'Jet', 'Access-Datenbank (.mdb)');
INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS, Bemerkungen) VALUES ('SQLite', 'System.Data.SQLite', 'Data Source=^Datenquelle', 'SQLite', 'SQLite-Datenbank');
INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS, Bemerkungen) VALUES ('PostgreSQL', 'Npgsql', 'Host=127.0.0.1;Database=^Datenquelle;Username=^Anmeldename;Password=^Kennwort', 'Postgres', 'PostgreSQL');
CREATE TABLE `T_MoRE_SQLite-Export` (
  `Tabelle` TEXT(255),
  `WhereKlausel` MEMO
);

INSERT INTO T_Allgemeine_Parameter (Name, Wert, Bemerkungen) VALUES ('SQLite-Export > Schemata', 'SELECT nspname FROM pg_namespace WHERE nspname IN (''berechnung'', ''dokumentation'', ''eingangsdaten'', ''ergebnisse'', ''immissionsmodul'', ''kkm_berechnung'', ''kkm_eingangsdaten'', ''kkm_ergebnisse'', ''kkm_metadaten'', ''kkm_szenarien'', ''messdaten'', ''metadaten'', ''szenarien'') ORDER BY 1', 'Schemata, deren Tabellen, Sichten und Indizes der MoRE-SQLite-Export übernimmt (Spalte 1: Name)');
INSERT INTO T_Allgemeine_Parameter (Name, Wert, Bemerkungen) VALUES ('SQLite-Export > Tabellen', 'SELECT schemaname || ''.'' || tablename FROM pg_tables WHERE schemaname IN (^Schemata) ORDER BY 1', 'Tabellen der Schemata (^Schemata) für den MoRE-SQLite-Export (Spalte 1: schema.tabelle)');
INSERT INTO T_Allgemeine_Parameter (Name, Wert, Bemerkungen) VALUES ('SQLite-Export > Sichten', 'SELECT schemaname || ''.'' || viewname, rtrim(definition, '';'') FROM pg_views WHERE schemaname IN (^Schemata) ORDER BY 1', 'Sichten der Schemata (^Schemata) für den MoRE-SQLite-Export (Spalte 1: schema.sicht, Spalte 2: Definition)');
INSERT INTO T_Allgemeine_Parameter (Name, Wert, Bemerkungen) VALUES ('SQLite-Export > Indizes', 'SELECT schemaname, tablename, indexname, indexdef FROM pg_indexes WHERE schemaname IN (^Schemata) ORDER BY 1, 2, 3', 'Indizes der Schemata (^Schemata) für den MoRE-SQLite-Export');
INSERT INTO `T_MoRE_SQLite-Export` (`Tabelle`, `WhereKlausel`) VALUES ('eingangsdaten.t_flaechen', 'id IN (^EzgIds)');
INSERT INTO `T_MoRE_SQLite-Export` (`Tabelle`, `WhereKlausel`) VALUES ('eingangsdaten.t_variablen_flaeche', 'id_flaeche IN (^EzgIds)');
INSERT INTO `T_MoRE_SQLite-Export` (`Tabelle`, `WhereKlausel`) VALUES ('eingangsdaten.t_variablen_flaeche_zeit', 'id_flaeche IN (^EzgIds) AND jahr BETWEEN ^JahrVon AND ^JahrBis');
INSERT INTO `T_MoRE_SQLite-Export` (`Tabelle`, `WhereKlausel`) VALUES ('eingangsdaten.t_punktquellen', 'id_analysegebiet IN (^EzgIds)');
INSERT INTO `T_MoRE_SQLite-Export` (`Tabelle`, `WhereKlausel`) VALUES ('ergebnisse.t_ergebnisse', 'id_flaeche IN (^EzgIds) AND jahr BETWEEN ^JahrVon AND ^JahrBis AND id_ergebnissatz IN (SELECT id FROM ergebnisse.t_ergebnissaetze WHERE bezeichnung = ''^ErgebnisSatz'')');
INSERT INTO `T_MoRE_SQLite-Export` (`Tabelle`, `WhereKlausel`) VALUES ('kkm_eingangsdaten.t_kanten', 'id IN (^KantenIds)');
INSERT INTO `T_MoRE_SQLite-Export` (`Tabelle`, `WhereKlausel`) VALUES ('kkm_eingangsdaten.t_variablen_kante', 'id_kante IN (^KantenIds)');
INSERT INTO `T_MoRE_SQLite-Export` (`Tabelle`, `WhereKlausel`) VALUES ('kkm_eingangsdaten.t_variablen_kante_zeit', 'id_kante IN (^KantenIds) AND zeit BETWEEN ^JahrVon AND ^JahrBis');
