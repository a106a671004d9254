/*
 * Brings three Access parameter databases up to the schema version the program expects: a customer
 * database next to the main parameter file, the document-management database reached through one
 * of two connections, and a reference document database. Each method reads the stored number from
 * the 'Parameter > Version' row and returns early when it matches. Otherwise it builds a
 * SortedDictionary that maps each target version to the SQL statements for that step. The steps
 * run in ascending key order, each in its own transaction, and each step's last statement writes
 * its own number back to the version row. A failing statement rolls back that step's transaction
 * and the method returns false.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using SYVELIO;

namespace syneVo {
  public partial class FormHaupt : Form {

    /// <summary>
    /// Upgrades cvUDV_Kunde.mdb and returns true when it is already current or every step ran. It
    /// returns false, with no message of its own, when the file cannot be opened, the version query
    /// fails, the stored value is not an integer, the stored version is ahead of
    /// m_ParameterVersionKunde, or a step fails.
    /// </summary>
    private bool ParameterVersionKundePruefen() {
      // Datenbankzugriff auf die Parameter
      int nVersion = 0;
      DB DBParaKunde = new DB();
      // The customer file is looked for in the same directory as m_MDBParaPfad, under the fixed
      // name cvUDV_Kunde.mdb.
      string sKundenParaMDBPfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), "cvUDV_Kunde.mdb");
      string sProviderSrcDBStr = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad,sKundenParaMDBPfad);
      // Error display is off only for the connect attempt, so a missing customer file just yields
      // false; it is switched back on for the statements that follow.
      DBParaKunde.FehlerMeldungAusgeben = false;
      if (!DBParaKunde.Verbinden(sProviderSrcDBStr)) { // Mdb oder Excel-Datei oder sonstst wie "ODBC-Datenbank"
        sKundenParaMDBPfad = "";                                                                        // noch keine Kundenparameter (cvUDV_Kunde.mdb) vorhanden 
        return false;
      }
      DBParaKunde.FehlerMeldungAusgeben = true;
      string SQL = "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = 'Parameter > Version'";
      if (!DBParaKunde.SQLAbfrage(SQL)) {
        return false;
      }
      // With no version row the database counts as version 0, which selects the first step, whose
      // INSERT creates that row.
      if (DBParaKunde.Reader.Read()) {
        // The value is trimmed before parsing; anything that is not an integer ends the method
        // with false.
        string sPVersion = DBParaKunde.Reader["Wert"].ToString().Trim();
        DBParaKunde.Reader.Close();
        if (!int.TryParse(sPVersion, out nVersion)) {
          return false;
        }
      }
      else {
        nVersion = 0;
      }
      // A stored version above m_ParameterVersionKunde is left untouched and reported as false;
      // only an older one falls through to the upgrade.
      if (m_ParameterVersionKunde == nVersion) {
        return true;
      } 
      else if (nVersion > m_ParameterVersionKunde) {
        return false;
      }
      // In the template, {0} takes the new version number and {1} the current local time,
      // formatted by string.Format with the current culture, as a note in Bemerkungen.
      string updateSQL = @"
    UPDATE 
      `T_Allgemeine_Parameter` 
    SET 
      Wert = '{0}', 
      Bemerkungen = '{1}' 
    WHERE 
      Name = 'Parameter > Version' ";

      // Keys are target versions and values are that step's statements. Each block below tests the
      // running nVersion, so the blocks cascade. With a stored 7, the blocks for below 1 to below
      // 7 are skipped, the blocks for below 8 and below 9 run, the keys are 8 and 9, and nVersion
      // ends at 9.
      SortedDictionary<int, IList<string>> dicUpdateSQL = new SortedDictionary<int, IList<string>>();
      List<string> ltSQL;
      if (nVersion < 1) {
        ltSQL = new List<string>();
        dicUpdateSQL.Add(++nVersion, ltSQL); // muss erstes sein !
        // The INSERT uses the already incremented value, so the new row holds 1 before this step's
        // closing UPDATE writes the same number again.
        ltSQL.Add(string.Format("INSERT INTO `T_Allgemeine_Parameter` (Name,Wert,Bemerkungen) VALUES('Parameter > Version','{0}','aktualisiert {1}')",nVersion,DateTime.Now));
        // GUID ist KEY
        ltSQL.Add(@"
    CREATE TABLE `T_Vwg_Ausspielung_Konfigurationen` (
        `ID_GUID` GUID DEFAULT GenGUID() PRIMARY KEY, 
        `BEZEICHNUNG` VarChar(255) WITH COMP NOT NULL, 
        `THEMEN` LongText)
    ");
        ltSQL.Add(@"
    CREATE UNIQUE INDEX `ID_GUID`
        ON `T_Vwg_Ausspielung_Konfigurationen` (`ID_GUID`)
    ");
        ltSQL.Add(@"
    CREATE UNIQUE INDEX `BEZEICHNUNG`
        ON `T_Vwg_Ausspielung_Konfigurationen` (`BEZEICHNUNG`)
    ");

        // GUID ist KEY
        ltSQL.Add(@"
    CREATE TABLE `T_Vwg_Ausspielung_Log` (
        `ID_GUID` GUID DEFAULT GenGUID() PRIMARY KEY, 
        `START` DateTime, 
        `ENDE` DateTime, 
        `BENUTZER` VarChar(255) WITH COMP, 
        `STATUS` VarChar(255) WITH COMP, 
        `DAUER` Double, 
        `LOG` LongText)
    ");
        ltSQL.Add(@"
    CREATE INDEX `ID_GUID`
        ON `T_Vwg_Ausspielung_Log` (`ID_GUID`)
    ");

        // PLATZHALTER ist KEY
        ltSQL.Add(@"
    CREATE TABLE `T_Vwg_Ausspielung_Platzhalter` (
        `PLATZHALTER` VarChar(255) WITH COMP NOT NULL PRIMARY KEY, 
        `TEXT` VarChar(255))
    ");

        // GUID ist KEY, PFAD UNIQUE
        ltSQL.Add(@"
    CREATE TABLE `T_Vwg_Ausspielung_Skripte` (
        `ID_GUID` GUID DEFAULT GenGUID() PRIMARY KEY, 
        `PFAD` LongText WITH COMP NOT NULL, 
        `SKRIPT` LongText WITH COMP, 
        `BEMERKUNG` LongText, 
        `NAME` VarChar(255) WITH COMP)
    ");
        ltSQL.Add(@"
    CREATE UNIQUE INDEX `ID_GUID`
        ON `T_Vwg_Ausspielung_Skripte` (`ID_GUID`)
    ");
        ltSQL.Add(@"
    CREATE UNIQUE INDEX `PFAD`
        ON `T_Vwg_Ausspielung_Skripte` (`PFAD`)
    ");

        // GUID ist KEY, THEMA UNIQUE
        ltSQL.Add(@"
    CREATE TABLE `T_Vwg_Ausspielung_Themen` (
        `ID_GUID` GUID DEFAULT GenGUID() PRIMARY KEY, 
        `THEMA` VarChar(255) WITH COMP NOT NULL, 
        `ORDNUNG` Long, 
        `ART` VarChar(255) WITH COMP, 
        `BEFEHL` LongText WITH COMP, 
        `FEHLERVERHALTEN` VarChar(255) WITH COMP, 
        `BEMERKUNG` LongText, 
        `FEHLERINDIKATOR` VarChar(255), 
        `GRUPPE` VarChar(255) WITH COMP)
    ");
        ltSQL.Add(@"
    CREATE UNIQUE INDEX `ID_GUID`
        ON `T_Vwg_Ausspielung_Themen` (`ID_GUID`)
    ");
        ltSQL.Add(@"
    CREATE UNIQUE INDEX `THEMA`
        ON `T_Vwg_Ausspielung_Themen` (`THEMA`)
    ");

        // GUID ist KEY ID_THEMA kann einfach sein
        ltSQL.Add(@"
    CREATE TABLE `T_Vwg_Ausspielung_Themen_Benutzer` (
        `ID_GUID` GUID DEFAULT GenGUID() PRIMARY KEY, 
        `ID_THEMA` VarChar(255) WITH COMP, 
        `AnmeldeName` VarChar(255) WITH COMP, 
        `Bemerkung` LongText)
    ");
        ltSQL.Add(@"
    CREATE UNIQUE INDEX `ID_GUID`
        ON `T_Vwg_Ausspielung_Themen_Benutzer` (`ID_GUID`)
    ");
        ltSQL.Add(@"
    CREATE INDEX `ID_THEMA`
        ON `T_Vwg_Ausspielung_Themen_Benutzer` (`ID_THEMA`)
    ");

        ltSQL.Add(string.Format(updateSQL,nVersion,DateTime.Now));
      }

      if (nVersion < 2) {
        ltSQL = new List<string>();
        dicUpdateSQL.Add(++nVersion, ltSQL);

        ltSQL.Add(@"
CREATE TABLE `T_Vwg_AppBenutzer` (
    `BenutzerName` VarChar(255) WITH COMP NOT NULL PRIMARY KEY, 
    `Passwort` VarChar(255), 
    `Nachname` VarChar(255), 
    `Vorname` VarChar(255), 
    `MailAdresse` VarChar(255), 
    `Bereiche` LongText
)
");

        ltSQL.Add(@"
CREATE TABLE `T_Vwg_AppExporteImporte` (
    `Id` Long NOT NULL IDENTITY(1,1) PRIMARY KEY, 
    `Datum` DateTime, 
    `Art` VarChar(255) WITH COMP, 
    `Datei` VarChar(255) WITH COMP, 
    `Status` VarChar(255) WITH COMP, 
    `Protokoll` LongText WITH COMP
)
");

        ltSQL.Add(string.Format(updateSQL,nVersion,DateTime.Now));

      }
      if (nVersion < 3) {
        ltSQL = new List<string>();
        dicUpdateSQL.Add(++nVersion, ltSQL);

        // These ALTER TABLE statements need the tables created in step 1, so steps must run in
        // ascending order, which the SortedDictionary enumeration provides.
        ltSQL.Add(@"ALTER TABLE T_Vwg_Ausspielung_Themen ADD COLUMN STRUKTUR VarChar(255) WITH COMP");
        ltSQL.Add(@"ALTER TABLE T_Vwg_Ausspielung_Themen ADD COLUMN DATEIMUSTER VarChar(255) WITH COMP");
        ltSQL.Add(@"ALTER TABLE T_Vwg_Ausspielung_Themen ADD COLUMN QUELLVERZEICHNIS VarChar(255) WITH COMP");
        ltSQL.Add(@"ALTER TABLE T_Vwg_Ausspielung_Themen ADD COLUMN ZIELVERZEICHNIS VarChar(255) WITH COMP");
        ltSQL.Add(@"ALTER TABLE T_Vwg_Ausspielung_Themen ADD COLUMN SICHERUNGSVERZEICHNIS VarChar(255) WITH COMP");

        ltSQL.Add(string.Format(updateSQL,nVersion,DateTime.Now));
      }
      if (nVersion < 4) {
        ltSQL = new List<string>();
        dicUpdateSQL.Add(++nVersion, ltSQL);
        ltSQL.Add(@"ALTER TABLE T_Vwg_Ausspielung_Konfigurationen ADD COLUMN `DAUER` Double");
        ltSQL.Add(@"ALTER TABLE T_Vwg_Ausspielung_Konfigurationen ADD COLUMN `DATUM` DateTime");
        ltSQL.Add(@"
CREATE TABLE `T_Vwg_Ausspielung_Konfigurationen_Benutzer` (
	`ID_GUID` GUID DEFAULT GenGUID() PRIMARY KEY, 
	`ID_KONFIG` VarChar(255) WITH COMP, 
	`AnmeldeName` VarChar(255) WITH COMP, 
	`Bemerkung` LongText)
");
        ltSQL.Add(@"
CREATE UNIQUE INDEX `ID_GUID`
	ON `T_Vwg_Ausspielung_Konfigurationen_Benutzer` (`ID_GUID`)
");
        ltSQL.Add(@"
CREATE INDEX `ID_THEMA`
	ON `T_Vwg_Ausspielung_Konfigurationen_Benutzer` (`ID_KONFIG`)
");
        ltSQL.Add(string.Format(updateSQL,nVersion,DateTime.Now));
      }
      if (nVersion < 5) {
        ltSQL = new List<string>();
        dicUpdateSQL.Add(++nVersion, ltSQL);
        ltSQL.Add(@"ALTER TABLE T_Vwg_AppBenutzer ADD COLUMN Ablaufdatum DateTime");
        ltSQL.Add(@"
    CREATE TABLE `T_Vwg_AppBenutzer_Seriennummern`
    (
        `IdGuid` GUID DEFAULT GenGUID() PRIMARY KEY, 
        `BenutzerName` VarChar(255) WITH COMP, 
        `Seriennummer` VarChar(255) WITH COMP, 
        `Bemerkung` LongText
    )
    ");
        ltSQL.Add(@"CREATE INDEX `IdGuid` ON `T_Vwg_AppBenutzer_Seriennummern` (`IdGuid`)");
        // The unique composite index allows one row per pair of BenutzerName and Seriennummer;
        // inserting a pair that already exists fails.
        ltSQL.Add(@"CREATE UNIQUE INDEX `BenutzerSeriennummer` ON `T_Vwg_AppBenutzer_Seriennummern` (`BenutzerName`,`Seriennummer`)");
        ltSQL.Add(@"
    CREATE TABLE `T_Vwg_AppBenutzer_AppAusblenden`
    (
        `IdGuid` GUID DEFAULT GenGUID() PRIMARY KEY, 
        `BenutzerName` VarChar(255) WITH COMP, 
        `Tabelle` VarChar(255) WITH COMP, 
        `Bemerkung` LongText
    )
    ");
        ltSQL.Add(@"CREATE INDEX `IdGuid` ON `T_Vwg_AppBenutzer_AppAusblenden` (`IdGuid`)");
        ltSQL.Add(@"CREATE UNIQUE INDEX `BenutzerTabelle` ON `T_Vwg_AppBenutzer_AppAusblenden` (`BenutzerName`,`Tabelle`)");
        ltSQL.Add(string.Format(updateSQL,nVersion,DateTime.Now));
      }
      if (nVersion < 6) {
        ltSQL = new List<string>();
        dicUpdateSQL.Add(++nVersion, ltSQL);
        ltSQL.Add(@"ALTER TABLE T_Vwg_AppBenutzer ADD COLUMN Bemerkung LongText");
        ltSQL.Add(string.Format(updateSQL,nVersion,DateTime.Now));
      }
      if (nVersion < 7) {
        ltSQL = new List<string>();
        dicUpdateSQL.Add(++nVersion, ltSQL);
        ltSQL.Add(@"ALTER TABLE T_Vwg_AppBenutzer ADD COLUMN SpeichernUndUpload BIT");
        ltSQL.Add(@"ALTER TABLE T_Vwg_AppBenutzer ADD COLUMN AbgleichImHintergrund BIT");
        ltSQL.Add(string.Format(updateSQL,nVersion,DateTime.Now));
      }
      if (nVersion < 8) {
        ltSQL = new List<string>();
        dicUpdateSQL.Add(++nVersion, ltSQL);
        ltSQL.Add(@"ALTER TABLE T_Vwg_AppBenutzer ADD COLUMN PasswortAenderungDatum VarChar(255) WITH COMP");
        ltSQL.Add(@"
    CREATE TABLE `T_Vwg_AppBenutzer_AppKonfiguration`
    (
        `IdGuid` GUID DEFAULT GenGUID() PRIMARY KEY, 
        `BenutzerName` VarChar(255) WITH COMP, 
        `Tabelle` VarChar(255) WITH COMP, 
        `Bemerkung` LongText
    )
    ");
        ltSQL.Add(@"CREATE INDEX `IdGuid` ON `T_Vwg_AppBenutzer_AppKonfiguration` (`IdGuid`)");
        ltSQL.Add(@"CREATE UNIQUE INDEX `BenutzerTabelle` ON `T_Vwg_AppBenutzer_AppKonfiguration` (`BenutzerName`,`Tabelle`)");
        ltSQL.Add(@"
    CREATE TABLE `T_Vwg_AppBenutzer_AppKonfiguration_Gruppen`
    (
        `IdGuid` GUID DEFAULT GenGUID() PRIMARY KEY,
        `IdKonfig` VarChar(255) WITH COMP,
        `Gruppe` VarChar(255) WITH COMP, 
        `Zuklappen` BIT,
        `Bemerkung` LongText
    )
    ");
        ltSQL.Add(@"CREATE INDEX `IdGuid` ON `T_Vwg_AppBenutzer_AppKonfiguration_Gruppen` (`IdGuid`)");
        // Likewise, each Gruppe can appear only once per IdKonfig.
        ltSQL.Add(@"CREATE UNIQUE INDEX `TabellenGruppe` ON `T_Vwg_AppBenutzer_AppKonfiguration_Gruppen` (`IdKonfig`,`Gruppe`)");
        ltSQL.Add(string.Format(updateSQL,nVersion,DateTime.Now));
      }
      if (nVersion < 9) {
        ltSQL = new List<string>();
        dicUpdateSQL.Add(++nVersion, ltSQL);
        ltSQL.Add(@"ALTER TABLE T_Vwg_Ausspielung_Themen ADD COLUMN `KUNDE_IRRELEVANT` BIT");
        ltSQL.Add(@"ALTER TABLE T_Vwg_Ausspielung_Log ADD COLUMN `STATUS_KUNDE` VarChar(255) WITH COMP");
        ltSQL.Add(string.Format(updateSQL,nVersion,DateTime.Now));
      }

      // SortedDictionary enumerates keys in ascending order, so step n+1 starts only after step n
      // has committed.
      foreach (KeyValuePair<int, IList<string>> updateVersionSQL in dicUpdateSQL) {
        DBParaKunde.TransaktionBeginnen();
        foreach (string SQLKommando in updateVersionSQL.Value) {
          // On the first failing statement the open step is rolled back and the method returns.
          // Steps committed before it stay, and each one carried its own version UPDATE, so the
          // next call starts from the first uncommitted step.
          if (!DBParaKunde.SQLAktion(SQLKommando,FehlerArten.Vorgabe)) {
            DBParaKunde.TransaktionAbbrechen();
            return false;
          }
        }
        DBParaKunde.TransaktionBeenden();
      }
      // The connection is closed here, once every step has committed.
      DBParaKunde.Schliessen();
      return true;
    }

    //
    // Parameter-Prüfung
    //
    private bool ParameterVersionDokuVwgPruefen() {
      // Upgrades the document-management database to m_ParameterVersionDokuVwg. It uses m_DBDoku,
      // or m_DBDokuAlternativ when m_fgDokuAlternativ is set, and every read, transaction and
      // statement follows that same choice. Unlike the customer check, it shows a message for a
      // non-integer version, for a program version below the stored one, for a failed step, and
      // after an upgrade.
      int nVersion = 0;
      bool fgResult = true;
      string sVersion = "";
      string SQL = @"
SELECT 
  ParaWert 
FROM 
  T_Parameter_Allgemein 
WHERE 
  ParaName = 'Parameter > Version' ";
      if (!m_fgDokuAlternativ) {
        fgResult = m_DBDoku.SQLAbfrage(SQL);
      }
      else {
        fgResult = m_DBDokuAlternativ.SQLAbfrage(SQL);
      }
      if (!fgResult) {
        return false;
      }
      if (!m_fgDokuAlternativ) {
        fgResult = m_DBDoku.Reader.Read();
      }
      else {
        fgResult = m_DBDokuAlternativ.Reader.Read();
      }
      // No row means version 0, so step 1 runs and its INSERT creates the version row.
      if (!fgResult) {
        nVersion = 0; // ohne Parameterversion
      }
      else {
        if (!m_fgDokuAlternativ) {
          sVersion = m_DBDoku.Reader["ParaWert"].ToString();
          m_DBDoku.Reader.Close();
        }
        else {
          sVersion = m_DBDokuAlternativ.Reader["ParaWert"].ToString();
          m_DBDokuAlternativ.Reader.Close();
        }
        fgResult = int.TryParse(sVersion, out nVersion);
        if (!fgResult) {
          MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "für 'Parameter > Version' in T_Parameter_Allgemein wird eine Ganzzahl erwartet!"));
          return false;
        }
      }
      if (m_ParameterVersionDokuVwg == nVersion) {
        return true;
      }
      else if (m_ParameterVersionDokuVwg < nVersion) {
        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "die Parameterversion im Programm ist kleiner als in cvDokuVwg.mdb"));
        return false;
      }
      SortedDictionary<int, IList<string>> dicUpdateSQL = new SortedDictionary<int, IList<string>>();
      string updateSQL = @"
UPDATE 
  t_parameter_allgemein
SET 
  parawert = '{0}', 
  bemerkung = '{1}' 
WHERE 
  paraname = 'Parameter > Version' ";
      if (nVersion < 1) {
        List<string> ltSQL = new List<string>();
        dicUpdateSQL.Add(++nVersion, ltSQL); // muss erstes sein !
        // Step 1 adds two columns and then fills them from existing ones, so the UPDATEs below
        // depend on these ALTERs running first within the same step.
        ltSQL.Add("ALTER TABLE T_Dokumente ADD COLUMN UDVTabId TEXT(255)");
        ltSQL.Add("ALTER TABLE T_Dokumente ADD COLUMN UDVBezeichnerPfad MEMO");
        // The doubled quotes around ^UDVBezeichnerPfad become single quotes once the outer SQL
        // literal is parsed, so the stored query text reads UDVBezeichnerPfad =
        // '^UDVBezeichnerPfad'.
        string sqlNeu = @"
SELECT 
  DokuId, 
  Ordner, 
  Bezeichnung, 
  ErstelltAm, 
  ErfasstAm, 
  ErfasstVon, 
  Bemerkung, 
  DateiName, 
  DateiPfadOri
FROM 
  `T_Dokumente`
WHERE 
  UDVBezeichnerPfad = ''^UDVBezeichnerPfad'' ";
        // Interpolation puts sqlNeu verbatim between the outer quotes, so sqlNeu can hold single
        // quotes only in their doubled form.
        ltSQL.Add($@"
UPDATE 
  `T_Parameter_Allgemein`
SET 
  ParaWert = '{sqlNeu}' 
WHERE 
  ParaName = 'DataGrid > SQL' ");
        // The version row is inserted with 1 so that this step's final UPDATE has a row to
        // rewrite.
        ltSQL.Add(@"
INSERT INTO `T_Parameter_Allgemein`
  ( ParaName, ParaWert ) 
VALUES
  ( 'Parameter > Version', 1 ) ");
        // Wraps ObjektBezeichner in brackets: LEFT takes the text up to and including the first
        // colon and RIGHT takes everything after it. For 'Baum:12', instr is 5, giving 'Baum:' &
        // '12' and so '[Baum:12]'; without a colon, instr is 0 and the whole text is bracketed.
        ltSQL.Add(@"
UPDATE 
  T_Dokumente
SET 
  UDVBezeichnerPfad = '[' & left( ObjektBezeichner, instr( ObjektBezeichner, ':') ) & right( ObjektBezeichner, len(ObjektBezeichner)-instr( ObjektBezeichner, ':') ) & ']'
WHERE 
  UDVBezeichnerPfad IS NULL ");
        // Takes the text inside the first parentheses of UDVVerweis. For '(A)(B)', INSTR of ')('
        // is 3, LEFT 2 gives '(A', and RIGHT of length 1 gives 'A'.
        ltSQL.Add(@"
UPDATE
  T_Dokumente
SET 
  UDVTabId = RIGHT( LEFT( UDVVerweis, INSTR( UDVVerweis, ')(' )-1 ), LEN(LEFT( UDVVerweis, INSTR( UDVVerweis, ')(' )-1 ))-1 )
WHERE 
  UDVTabId is null ");
        // Must follow the bracketing UPDATE: it keeps everything after the first colon and puts
        // '[Grünfläche:' in front. '[Fläche:7]' has length 10 with the colon at 8, so '7]' is kept
        // and the result is '[Grünfläche:7]'.
        ltSQL.Add(@"
UPDATE 
  T_Dokumente
SET 
  UDVBezeichnerPfad = '[Grünfläche:' & RIGHT( UDVBezeichnerPfad, LEN(UDVBezeichnerPfad)-INSTR( UDVBezeichnerPfad, ':' ) )
WHERE
  UDVVerweis LIKE '(Grünanlagen > Flächen)%'");

        ltSQL.Add("create index I_BezeichnerPfad ON T_Dokumente( UDVBezeichnerPfad )");

        ltSQL.Add(string.Format(updateSQL, nVersion, DateTime.Now));
      }
      if (nVersion < 2) { // Parameter "Dokumente > Originale > löschen"
        List<string> ltSQL = new List<string>();
        dicUpdateSQL.Add(++nVersion, ltSQL);
        ltSQL.Add(@"
INSERT INTO T_Parameter_Allgemein
  (ParaName, ParaWert, Bemerkung )
VALUES
  ('Dokumente > Originale > löschen', 'nein', 'ja oder nein: Originale nach dem Einfügen löschen' ) ");
        ltSQL.Add(string.Format(updateSQL, nVersion, DateTime.Now));
      }
      if (nVersion < 3) { // Feld Aufnahmedatum und Parameter "DataGrid > SQL" auf 3
        List<string> ltSQL = new List<string>();
        dicUpdateSQL.Add(++nVersion, ltSQL);
        // Step 3 adds Aufnahmedatum, rewrites the stored grid query to select and sort by it, and
        // registers the field in t_parameter_feldnamen with editierbar and sichtbar false.
        ltSQL.Add(@"
ALTER TABLE t_dokumente 
ADD COLUMN Aufnahmedatum DATETIME;");
        ltSQL.Add(@"
UPDATE t_parameter_allgemein 
SET parawert = 
  'SELECT 
  DokuId,
  Ordner,
  Bezeichnung,
  Aufnahmedatum, 
  ErstelltAm, 
  ErfasstAm,
  ErfasstVon,
  Bemerkung,
  DateiName,
  DateiPfadOri
FROM 
  `T_Dokumente`
WHERE
  UDVBezeichnerPfad = ''^UDVBezeichnerPfad''
ORDER BY 
  Ordner asc, 
  Aufnahmedatum desc, 
  ErstelltAm desc, 
  DokuId asc' 
WHERE 
  paraname = 'DataGrid > SQL';");
        ltSQL.Add(@"
INSERT INTO t_parameter_feldnamen 
  (feldname, feldbeschreibung, editierbar, sichtbar) 
VALUES 
  ('Aufnahmedatum', 'Aufnahmedatum des Bilds', false, false);");
        ltSQL.Add(string.Format(updateSQL,nVersion,DateTime.Now));
      }
      if (nVersion < 4) {
        List<string> ltSQL = new List<string>();
        dicUpdateSQL.Add(++nVersion, ltSQL);
        ltSQL.Add(@"
ALTER TABLE t_dokumente
ADD COLUMN verschluesselt bit DEFAULT false ");
        ltSQL.Add(@"
UPDATE 
  t_parameter_allgemein 
SET 
  parawert = 'SELECT 
  DokuId,
  Ordner,
  Bezeichnung,
  Aufnahmedatum, 
  ErstelltAm, 
  ErfasstAm,
  ErfasstVon,
  verschluesselt, 
  Bemerkung,
  DateiName,
  DateiPfadOri
FROM 
  t_dokumente
WHERE
  udvbezeichnerpfad = ''^UDVBezeichnerPfad''
ORDER BY 
  ordner, 
  aufnahmedatum DESC, 
  erstelltam DESC, 
  dokuid ' 
WHERE 
  paraname = 'DataGrid > SQL' ");
        // SELECT DISTINCT of constants over t_parameter_allgemein yields one row as long as that
        // table has any row, which holds once the version row exists. NOT EXISTS yields no row
        // when 'verschluesselt' is already registered, so the field is added at most once.
        ltSQL.Add(@"
INSERT INTO t_parameter_feldnamen 
  (feldname, feldbeschreibung, editierbar, sichtbar) 
SELECT DISTINCT 
  'verschluesselt', 
  'Ist Dokument verschlüsselt', 
  false, 
  false
FROM 
  t_parameter_allgemein
WHERE 
  NOT EXISTS (
              SELECT
                1
              FROM 
                t_parameter_feldnamen
              WHERE
                feldname = 'verschluesselt'
             ) ");
        ltSQL.Add(string.Format(updateSQL,nVersion,DateTime.Now));
      }

      bool fgAllesOk = true;
      // Steps run in ascending order, each in its own transaction on the chosen connection.
      // fgAllesOk records a failed statement so the inner loop can stop and the failure is handled
      // outside it.
      foreach (KeyValuePair<int, IList<string>> updateVersionSQL in dicUpdateSQL) {
        if (!m_fgDokuAlternativ) {
          m_DBDoku.TransaktionBeginnen();
        }
        else {
          m_DBDokuAlternativ.TransaktionBeginnen();
        }
        foreach (string SQLKommando in updateVersionSQL.Value) {
          if (!m_fgDokuAlternativ) {
            fgResult = m_DBDoku.SQLAktion(SQLKommando,
                                        FehlerArten.Vorgabe | FehlerArten.UPDATE | FehlerArten.DELETE | FehlerArten.INSERT | FehlerArten.CREATE_TABLE | FehlerArten.DELETE_INDEX | FehlerArten.CREATE_INDEX);
          }
          else {
            fgResult = m_DBDokuAlternativ.SQLAktion(SQLKommando,
                                        FehlerArten.Vorgabe | FehlerArten.UPDATE | FehlerArten.DELETE | FehlerArten.INSERT | FehlerArten.CREATE_TABLE | FehlerArten.DELETE_INDEX | FehlerArten.CREATE_INDEX);
          }
          if (!fgResult) {
            fgAllesOk = false;
            break;
          }
        }
        if (!fgAllesOk) {
          // The message names the key of the failing step, for example 3 when step 3's ALTER fails
          // after steps 1 and 2 have committed.
          string vm = string.Format("cvDokuVwg.mdb konnte nicht aktualisiert werden!\nFehler beim Aktualisieren auf Version {0} .", updateVersionSQL.Key);
          if (!m_fgDokuAlternativ) {
            // AusStatus is compared against the translated lock text; when it matches, the message
            // gets a hint to close other sessions of the document management.
            if (m_DBDoku.AusStatus != null && m_DBDoku.AusStatus.Contains(m_Dol.Ueb("da sie bereits von einem anderen Benutzer oder Vorgang bearbeitet wird"))) {
              vm += "\r\nBitte sorgen Sie dafür, dass kein weiterer Benutzer die Dokumentenverwaltung geöffnet hat.";
            }
          }
          else {
            if (m_DBDokuAlternativ.AusStatus != null && m_DBDokuAlternativ.AusStatus.Contains(m_Dol.Ueb("da sie bereits von einem anderen Benutzer oder Vorgang bearbeitet wird"))) {
              vm += "\r\nBitte sorgen Sie dafür, dass kein weiterer Benutzer die Dokumentenverwaltung geöffnet hat.";
            }
          }
          // The message is shown before the rollback; the method then returns false, leaving
          // earlier steps committed.
          MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", vm));
          if (!m_fgDokuAlternativ) {
            m_DBDoku.TransaktionAbbrechen();
          }
          else {
            m_DBDokuAlternativ.TransaktionAbbrechen();
          }
          return false;
        }
        if (!m_fgDokuAlternativ) {
          m_DBDoku.TransaktionBeenden();
        }
        else {
          m_DBDokuAlternativ.TransaktionBeenden();
        }
      }
      // nVersion is 4 here when any step was built; when none was, it still holds the stored
      // number.
      MessageBox.Show(string.Format(m_Dol.Ueb("UDV", "Parameterversion der Dokumentenverwaltung auf {0} aktualisiert"), nVersion),
                      "cvDokuVwg.mdb", MessageBoxButtons.OK, MessageBoxIcon.Information);
      return true;
    }

    /// <summary>
    /// Upgrades the reference document database through m_DBReferenzDoku. A stored version equal to
    /// or above m_ParameterVersionReferenzDokuVwg returns true without change, and a non-integer
    /// value shows a message and returns false.
    /// </summary>
    private bool ParameterVersionReferenzDokuVwgPruefen() {
      int nVersion = 0;
      string SQL = @"
SELECT 
  ParaWert 
FROM 
  T_Parameter_Allgemein 
WHERE 
  ParaName = 'Parameter > Version' ";
      if (!m_DBReferenzDoku.SQLAbfrage(SQL)) {
        return false;
      }
      // No row counts as version 0, which enters the single upgrade block.
      if (!m_DBReferenzDoku.Reader.Read()) {
        nVersion = 0; // ohne Parameterversion
      }
      else {
        string sVersion = m_DBReferenzDoku.Reader["ParaWert"].ToString();
        m_DBReferenzDoku.Reader.Close();
        if (!int.TryParse(sVersion, out nVersion)) {
          MeldungsFenster.Zeigen(m_Dol.Ueb("Referenzdokumente", "für 'Parameter > Version' in T_Parameter_Allgemein wird eine Ganzzahl erwartet!"));
          return false;
        }
      }
      if (m_ParameterVersionReferenzDokuVwg == nVersion) {
        return true;
      }
      else if (m_ParameterVersionReferenzDokuVwg < nVersion) {
        return true;
      }
      SortedDictionary<int, IList<string>> dicUpdateSQL = new SortedDictionary<int, IList<string>>();
      string updateSQL = @"
UPDATE 
  t_parameter_allgemein
SET 
  parawert = '{0}', 
  bemerkung = '{1}' 
WHERE 
  paraname = 'Parameter > Version' ";
      // Every version below 4 goes through this single block, which sets nVersion to 4 and
      // uses it as both the dictionary key and the value written. Its statements must cope
      // with whatever schema the stored version implies.
      if (nVersion < 4) {
        List<string> ltSQL = new List<string>();
        nVersion = 4;
        dicUpdateSQL.Add(nVersion, ltSQL);
        // These statements match step 4 of the document-management upgrade: the verschluesselt
        // column, the grid query that includes it, and its field-name row guarded by NOT EXISTS.
        ltSQL.Add(@"
ALTER TABLE t_dokumente
ADD COLUMN verschluesselt bit DEFAULT false ");
        ltSQL.Add(@"
UPDATE 
  t_parameter_allgemein 
SET 
  parawert = 'SELECT 
  DokuId,
  Ordner,
  Bezeichnung,
  Aufnahmedatum, 
  ErstelltAm, 
  ErfasstAm,
  ErfasstVon,
  verschluesselt, 
  Bemerkung,
  DateiName,
  DateiPfadOri
FROM 
  t_dokumente
WHERE
  udvbezeichnerpfad = ''^UDVBezeichnerPfad''
ORDER BY 
  ordner, 
  aufnahmedatum DESC, 
  erstelltam DESC, 
  dokuid ' 
WHERE 
  paraname = 'DataGrid > SQL' ");
        ltSQL.Add(@"
INSERT INTO t_parameter_feldnamen 
  (feldname, feldbeschreibung, editierbar, sichtbar) 
SELECT DISTINCT 
  'verschluesselt', 
  'Ist Dokument verschlüsselt', 
  false, 
  false
FROM 
  t_parameter_allgemein
WHERE 
  NOT EXISTS (
              SELECT
                1
              FROM 
                t_parameter_feldnamen
              WHERE
                feldname = 'verschluesselt'
             ) ");
        ltSQL.Add(string.Format(updateSQL, nVersion, DateTime.Now));
      }
      bool fgResult = true;
      // The dictionary holds at most one entry, keyed 4, so this loop runs once or not at all. It
      // does not run when the stored version is 4 or more but still below the program's.
      foreach (KeyValuePair<int, IList<string>> updateVersionSQL in dicUpdateSQL) {
        m_DBReferenzDoku.TransaktionBeginnen();
        foreach (string SQLKommando in updateVersionSQL.Value) {
          if (!m_DBReferenzDoku.SQLAktion(SQLKommando,
                                          FehlerArten.Vorgabe | FehlerArten.UPDATE | FehlerArten.DELETE | FehlerArten.INSERT | FehlerArten.CREATE_TABLE | FehlerArten.DELETE_INDEX | FehlerArten.CREATE_INDEX)) {
            fgResult = false;
            break;
          }
        }
        // On failure the message names version 4 and adds a hint when AusStatus contains the
        // translated lock text; the transaction is rolled back after the message.
        if (!fgResult) {
          string vm = string.Format("cvReferenzDokuVwg.mdb konnte nicht aktualisiert werden!\nFehler beim Aktualisieren auf Version {0} .", updateVersionSQL.Key);
          if (m_DBReferenzDoku.AusStatus != null && m_DBReferenzDoku.AusStatus.Contains(m_Dol.Ueb("da sie bereits von einem anderen Benutzer oder Vorgang bearbeitet wird"))) {
            vm += "\r\nBitte sorgen Sie dafür, dass kein weiterer Benutzer die Referenz-Dokumentenverwaltung geöffnet hat.";
          }
          MeldungsFenster.Zeigen(m_Dol.Ueb("Referenzdokumente", vm));
          m_DBReferenzDoku.TransaktionAbbrechen();
          return false;
        }
        m_DBReferenzDoku.TransaktionBeenden();
      }
      // nVersion here is the target version set above, and it is the number shown in
      // the message.
      MessageBox.Show(string.Format(m_Dol.Ueb("Referenzdokumente", "Parameterversion der Referenz-Dokumentenverwaltung auf {0} aktualisiert"), nVersion),
                      "cvDokuVwg.mdb", MessageBoxButtons.OK, MessageBoxIcon.Information);
      return true;
    }

  }
}
