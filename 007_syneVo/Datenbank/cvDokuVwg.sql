CREATE TABLE T_Dokumente (
  DokuId COUNTER PRIMARY KEY,
  Ordner TEXT(255),
  Bezeichnung TEXT(255),
  DateiName TEXT(255),
  ErstelltAm DATETIME,
  ErfasstAm DATETIME,
  ErfasstVon TEXT(255),
  Bemerkung TEXT(255),
  DateiPfadOri TEXT(255),
  UDVVerweis TEXT(255),
  UDVTabId TEXT(255),
  UDVSchluesselFeld TEXT(255),
  UDVSchluesselWert TEXT(255),
  ObjektBezeichner TEXT(255),
  UDVBezeichnerPfad MEMO,
  Aufnahmedatum DATETIME,
  verschluesselt BIT DEFAULT 0,
  serverseitig_vorhanden BIT DEFAULT 0
);

CREATE TABLE T_Parameter_Allgemein (
  ParaName TEXT(255) PRIMARY KEY,
  ParaWert MEMO,
  Bemerkung MEMO
);

INSERT INTO T_Parameter_Allgemein (ParaName, ParaWert, Bemerkung) VALUES ('Parameter > Version', '4', 'Version der Dokumentenverwaltung (FormHaupt.ParameterVersionDokuVwgPruefen)');
