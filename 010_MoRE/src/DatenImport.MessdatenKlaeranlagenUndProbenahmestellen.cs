/*
 * Imports Kläranlagen records and Probenahmestellen records from either a CSV file or an Excel
 * worksheet into the messdaten tables, one entity type per method. Each method reads its
 * configured columns into per-column string lists and feeds every row through a prepared command.
 * It then merges the staged rows into the target table: an optional UPDATE of ids that already
 * exist, followed by an INSERT of ids not yet present. Both methods share the DBMS flag, the
 * import source fields, the progress bar, the abort flag and EinDB, whose open transaction is
 * abandoned on most failure paths. Each method's count field starts as the expected row count and
 * ends as the number of inserted rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;

namespace MoRE
{
  public partial class DatenImport : IDisposable
  {
    #region Processing
    /// <summary>
    /// Returns true on success or when nothing is to be imported; on failure it sets AusStatus and
    /// returns false. The steps run in a fixed order: clear staging, read the source, stage each
    /// row, ANALYZE, optionally update existing records, then insert new ones.
    /// </summary>
    private Boolean ImportMessdatenKlaeranlagen()
    {
      Boolean ok;

      // A zero count returns before any database work, so the staging table is left as it is and
      // both Kläranlagen counters keep their values.
      if (this.m_nMessdatenKlaeranlagen == 0)
        return true;

      #region Cleanup temporäre Tabelle
      // Only for SQLite is the staging table emptied first, with errors of kind Anfrage passed as
      // ignorable. Rows left over from an earlier run would otherwise be picked up again by the
      // UPDATE and INSERT below, which read the whole staging table.
      if (this.m_DBMS == DBMS.SQLite )
      {
        ok = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_klaeranlagen ", fehlerArtZuIgnorieren: SYVELIO.FehlerArten.Anfrage);
        if (!ok)
        { AusStatus = EinDB.AusStatus; return false; }
      }
      #endregion Cleanup temporäre Tabelle

      // Keys are the translated column headers compared case-insensitively, so header case in the
      // source need not match. Each list is pre-sized to the expected row count, and the loop
      // below treats entry i of every list as belonging to the same source row.
      Dictionary<String, List<String>> SpaltenKlaeranlagen = new Dictionary<String, List<String>> (StringComparer.OrdinalIgnoreCase)
      {
        { EinDol.Ueb(EinKontext, "Id" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Name" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Id Kläranlage" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Ort" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Bundesland" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Geog Länge" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Geog Breite" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Koordinatensystem" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Einwohner angeschlossen" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Einwohner Ausbaugröße" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Größenklasse" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Jahresabwassermenge" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Jahresschmutzwasserfracht" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Fremdwasseranteil" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Flächenanteil Mischsystem" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Einleitgewässer" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Besondere industrielle Einleiter" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "System" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
        , { EinDol.Ueb(EinKontext, "Bemerkungen" ), new List<String>( this.m_nMessdatenKlaeranlagen ) }
      };

      // Stays empty on the CSV path and is reused later for the UPDATE and INSERT statements.
      String query = String.Empty;
      if (this._istCsvImport)
        ok = LiesCsvDatei(this._importDatei, SpaltenKlaeranlagen);
      else
      {
        // Wraps each header in backticks, addresses the worksheet with the trailing $ and skips
        // rows without an Id. For example, with untranslated headers Id and Name this gives SELECT
        // `Id`, `Name` FROM `Kläranlagen$` WHERE `Id` IS NOT NULL.
        query = $@"
SELECT 
  {String.Join(",\n  ", SpaltenKlaeranlagen.Keys.Select(k => "`" + k + "`"))} 
FROM 
  `{EinDol.Ueb(EinKontext, "Kläranlagen")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "Id")}` IS NOT NULL ";

        ok = LiesExcelTabellenblatt(query, SpaltenKlaeranlagen);
      }
      // A read failure returns false at once, before any row is staged.
      if (!ok) return false;

      // Tracks the source row for error messages: it is incremented before each row, so the first
      // data row reports 2, matching a sheet whose row 1 holds the headers.
      Int32 ix = 1;
      try
      {
        // The row count comes from the first column list only, so every list must be at least that
        // long; a shorter one throws inside the try and is reported as an error at the current
        // row.
        for (Int32 i = 0; i < SpaltenKlaeranlagen.Values.First().Count(); i++)
        {
          ix++;
          // Checked before each row, so a cancel stops before that row is staged and calls
          // TransaktionAbbrechen for the open transaction.
          if (this.AusAbbruch)
          {
            AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
            EinDB.TransaktionAbbrechen(); 
            return false;
          }

          // Advances the bar once per two rows (ix = 2, 4, 6 …). DoEvents lets pending UI messages
          // be processed while this loop runs on the calling thread.
          if (this.EinProgressBar != null && ix % 2 == 0)
          {
            this.EinProgressBar.Increment(1);
            Application.DoEvents();
          }

          // All values stay strings here; any typing happens when the command parameters are set.
          String id = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Id")][i];
          String name = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Name")][i];
          String id_klaeranlage = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Id Kläranlage")][i];
          String ort = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Ort")][i];
          String bundesland = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Bundesland")][i];
          String geog_laenge = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Geog Länge")][i];
          String geog_breite = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Geog Breite")][i];
          String koordinatensystem = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Koordinatensystem")][i];
          String einwohner_angeschlossen = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Einwohner angeschlossen")][i];
          String einwohner_ausbaugroesse = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Einwohner Ausbaugröße")][i];
          String groessenklasse = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Größenklasse")][i];
          String jahresabwassermenge_m3 = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Jahresabwassermenge")][i];
          String jahresschmutzwasserfracht_m3 = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Jahresschmutzwasserfracht")][i];
          String fremdwasseranteil_prozentual = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Fremdwasseranteil")][i];
          String flaechenanteil_mischsystem_prozentual = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Flächenanteil Mischsystem")][i];
          String einleitgewaesser = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Einleitgewässer")][i];
          String besondere_industrielle_einleiter = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Besondere industrielle Einleiter")][i];
          String system = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "System")][i];
          String bemerkungen = SpaltenKlaeranlagen[EinDol.Ueb(EinKontext, "Bemerkungen")][i];

          // id and name are assigned as read, while every other column goes through
          // WertOderDbNull. Double is requested for coordinates and percentage shares, Int32 for
          // resident counts and yearly volumes. Any exception raised here or by ExecuteNonQuery
          // ends up in the catch and is reported with the current ix.
          this.m_CmdMessdatenKlaeranlagen.Parameters["id"].Value = id;
          this.m_CmdMessdatenKlaeranlagen.Parameters["name"].Value = name;
          this.m_CmdMessdatenKlaeranlagen.Parameters["id_klaeranlage"].Value = WertOderDbNull( id_klaeranlage );
          this.m_CmdMessdatenKlaeranlagen.Parameters["ort"].Value = WertOderDbNull( ort );
          this.m_CmdMessdatenKlaeranlagen.Parameters["bundesland"].Value = WertOderDbNull( bundesland );
          this.m_CmdMessdatenKlaeranlagen.Parameters["geog_laenge"].Value = WertOderDbNull( geog_laenge, typeof(Double) );
          this.m_CmdMessdatenKlaeranlagen.Parameters["geog_breite"].Value = WertOderDbNull( geog_breite, typeof(Double) );
          this.m_CmdMessdatenKlaeranlagen.Parameters["koordinatensystem"].Value = WertOderDbNull( koordinatensystem );
          this.m_CmdMessdatenKlaeranlagen.Parameters["system"].Value = WertOderDbNull( system );
          this.m_CmdMessdatenKlaeranlagen.Parameters["einleitgewaesser"].Value = WertOderDbNull( einleitgewaesser );
          this.m_CmdMessdatenKlaeranlagen.Parameters["einwohner_angeschlossen"].Value = WertOderDbNull( einwohner_angeschlossen, typeof(Int32) );
          this.m_CmdMessdatenKlaeranlagen.Parameters["einwohner_ausbaugroesse"].Value = WertOderDbNull( einwohner_ausbaugroesse, typeof(Int32) );
          this.m_CmdMessdatenKlaeranlagen.Parameters["groessenklasse"].Value = WertOderDbNull( groessenklasse );
          this.m_CmdMessdatenKlaeranlagen.Parameters["jahresabwassermenge_m3"].Value = WertOderDbNull( jahresabwassermenge_m3, typeof(Int32) );
          this.m_CmdMessdatenKlaeranlagen.Parameters["jahresschmutzwasserfracht_m3"].Value = WertOderDbNull( jahresschmutzwasserfracht_m3, typeof(Int32) );
          this.m_CmdMessdatenKlaeranlagen.Parameters["fremdwasseranteil_prozentual"].Value = WertOderDbNull( fremdwasseranteil_prozentual, typeof(Double) );
          this.m_CmdMessdatenKlaeranlagen.Parameters["flaechenanteil_mischsystem_prozentual"].Value = WertOderDbNull( flaechenanteil_mischsystem_prozentual, typeof(Double) );
          this.m_CmdMessdatenKlaeranlagen.Parameters["besondere_industrielle_einleiter"].Value = WertOderDbNull( besondere_industrielle_einleiter );
          this.m_CmdMessdatenKlaeranlagen.Parameters["bemerkungen"].Value = WertOderDbNull( bemerkungen );
          // Runs once per row, reusing the same command object with its parameter values replaced
          // on each iteration.
          this.m_CmdMessdatenKlaeranlagen.ExecuteNonQuery();

          // Each imported id is also passed to m_CmdMessdatenOrte, together with the translated
          // thematik Kläranlage and the current user and institute, or DB null where
          // WertOderDbNull yields it.
          this.m_CmdMessdatenOrte.Parameters["id"].Value = id;
          this.m_CmdMessdatenOrte.Parameters["thematik"].Value = EinDol.Ueb(EinKontext, "Kläranlage");
          this.m_CmdMessdatenOrte.Parameters["angelegt_durch_anwender"].Value = WertOderDbNull( this.EinAnwender );
          this.m_CmdMessdatenOrte.Parameters["angelegt_durch_institut"].Value = WertOderDbNull( this.EinBereich );
          this.m_CmdMessdatenOrte.ExecuteNonQuery();
        }

        // Refreshes the database statistics for the staging table before the joins below read it.
        ok = EinDB.SQLAktion("ANALYZE t_temp_datenimport_klaeranlagen ");
        if (!ok)
        { AusStatus = EinDB.AusStatus; return false; }
      }
      catch (Exception ex)
      {
        // The translated text carries a {2} slot for the entity name, and the escaped {{0}} and
        // {{1}} survive interpolation as format slots. With ix = 5 the text reads: Fehler beim
        // Lesen der Kläranlagen in Zeile 5, a blank line, then the exception message.
        AusStatus = String.Format( $"{EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile")} {{0}}\n\n{{1}}", 
                                   ix, 
                                   ex.Message,
                                   EinDol.Ueb(EinKontext, "Kläranlagen"));
        EinDB.TransaktionAbbrechen(); 
        return false;
      }

      // With EinUeberschreiben set, target rows whose id matches a staged id are overwritten
      // first. Running this before the INSERT keeps the update count limited to rows that existed
      // before the import.
      if (this.EinUeberschreiben)
      {
        // For SQLite, messdaten.t_klaeranlagen is quoted as one identifier; other systems read it
        // as table t_klaeranlagen in schema messdaten. Bundesland and System are stored as the
        // schluessel found in t_auswahlfelder by wert and translated thema. Because of the LEFT
        // JOINs, an unmatched value becomes NULL instead of dropping the row. User and institute
        // are inlined as escaped literals, or NULL when empty. angelegt_am is the current UTC time
        // in the sortable u format yyyy-MM-dd HH:mm:ssZ.
        query = $@"
UPDATE 
  {(this.m_DBMS == DBMS.SQLite? "\"" : "")}messdaten.t_klaeranlagen{(this.m_DBMS == DBMS.SQLite? "\"" : "")}
SET 
  name = t.name, 
  id_klaeranlage = t.id_klaeranlage,
  geog_laenge = t.geog_laenge, 
  geog_breite = t.geog_breite, 
  koordinatensystem = t.koordinatensystem,
  ort = t.ort, 
  bundesland = awfb.schluessel, 
  system = awfs.schluessel, 
  einleitgewaesser = t.einleitgewaesser,
  einwohner_angeschlossen = t.einwohner_angeschlossen,
  einwohner_ausbaugroesse = t.einwohner_ausbaugroesse,
  groessenklasse = t.groessenklasse,
  jahresabwassermenge_m3 = t.jahresabwassermenge_m3,
  jahresschmutzwasserfracht_m3 = t.jahresschmutzwasserfracht_m3,
  fremdwasseranteil_prozentual = t.fremdwasseranteil_prozentual,
  flaechenanteil_mischsystem_prozentual = t.flaechenanteil_mischsystem_prozentual,
  besondere_industrielle_einleiter = t.besondere_industrielle_einleiter,
  bemerkungen = t.bemerkungen,
  angelegt_durch_anwender = {(String.IsNullOrEmpty(this.EinAnwender) ? "NULL" : $"'{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinAnwender)}'")}, 
  angelegt_durch_institut = {(String.IsNullOrEmpty(this.EinBereich) ? "NULL" : $"'{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinBereich)}'")}, 
  angelegt_am = {$"'{DateTime.Now.ToUniversalTime():u}'"}
FROM 
  t_temp_datenimport_klaeranlagen t LEFT JOIN {(this.m_DBMS == DBMS.SQLite? "\"" : "")}messdaten.t_auswahlfelder{(this.m_DBMS == DBMS.SQLite? "\"" : "")} awfb 
                                    ON        t.bundesland = awfb.wert 
                                              AND awfb.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Bundesland"))}' 
                                    LEFT JOIN {(this.m_DBMS == DBMS.SQLite? "\"" : "")}messdaten.t_auswahlfelder{(this.m_DBMS == DBMS.SQLite? "\"" : "")} awfs
                                    ON        t.system = awfs.wert 
                                              AND awfs.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Kläranlagen > System"))}' 
WHERE 
  {(this.m_DBMS == DBMS.SQLite? "\"" : "")}messdaten.t_klaeranlagen{(this.m_DBMS == DBMS.SQLite? "\"" : "")}.id = t.id ";
        // A failed UPDATE abandons the transaction, so nothing from this import is kept.
        ok = EinDB.SQLAktion(query);
        if (!ok)
        { AusStatus = EinDB.AusStatus; EinDB.TransaktionAbbrechen();  return false; }

        // Read immediately after the UPDATE, because the following INSERT replaces
        // DatensaetzeBetroffen.
        this.m_nMessdatenKlaeranlagenAktualisiert = EinDB.DatensaetzeBetroffen;
      }

      // Inserts only staged ids absent from the target. With overwriting on, every staged id is
      // therefore either updated or inserted; with it off, existing ids keep their stored values.
      // NOT EXISTS checks only the target table, so an id repeated within the source is not
      // filtered here. Lookups and audit columns are built as in the UPDATE.
      query = $@"
INSERT INTO {(this.m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_klaeranlagen{(this.m_DBMS == DBMS.SQLite ? "\"" : "")} 
  ( id, name, id_klaeranlage, geog_laenge, geog_breite, koordinatensystem, ort, bundesland, system, 
    einleitgewaesser, einwohner_angeschlossen, einwohner_ausbaugroesse, 
    groessenklasse, jahresabwassermenge_m3, jahresschmutzwasserfracht_m3, 
    fremdwasseranteil_prozentual, flaechenanteil_mischsystem_prozentual, 
    besondere_industrielle_einleiter, bemerkungen,
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id, 
  t.name, 
  t.id_klaeranlage,
  t.geog_laenge, 
  t.geog_breite, 
  t.koordinatensystem,
  t.ort,
  awfb.schluessel AS bundesland, 
  awfs.schluessel AS system, 
  t.einleitgewaesser, 
  t.einwohner_angeschlossen, 
  t.einwohner_ausbaugroesse, 
  t.groessenklasse, 
  t.jahresabwassermenge_m3, 
  t.jahresschmutzwasserfracht_m3, 
  t.fremdwasseranteil_prozentual, 
  t.flaechenanteil_mischsystem_prozentual, 
  t.besondere_industrielle_einleiter, 
  t.bemerkungen, 
  {(String.IsNullOrEmpty(this.EinAnwender) ? "NULL" : $"'{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinAnwender)}'")}, 
  {(String.IsNullOrEmpty(this.EinBereich) ? "NULL" : $"'{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinBereich)}'")}, 
  {$"'{DateTime.Now.ToUniversalTime():u}'"} 
FROM 
  t_temp_datenimport_klaeranlagen t LEFT JOIN {(this.m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_auswahlfelder{(this.m_DBMS == DBMS.SQLite ? "\"" : "")} awfb
                                    ON        t.bundesland = awfb.wert 
                                              AND awfb.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Bundesland"))}' 
                                    LEFT JOIN {(this.m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_auswahlfelder{(this.m_DBMS == DBMS.SQLite ? "\"" : "")} awfs
                                    ON        t.system = awfs.wert 
                                              AND awfs.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Kläranlagen > System"))}' 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(this.m_DBMS == DBMS.SQLite? "\"" : "")}messdaten.t_klaeranlagen{(this.m_DBMS == DBMS.SQLite? "\"" : "")}
              WHERE 
                id = t.id 
             ) ";
      ok = EinDB.SQLAktion(query);
      if (!ok)
      { AusStatus = EinDB.AusStatus; EinDB.TransaktionAbbrechen();  return false; }

      // The expected row count is replaced by the number of inserted rows, so afterwards this
      // field reports new records while m_nMessdatenKlaeranlagenAktualisiert holds the updated
      // ones.
      this.m_nMessdatenKlaeranlagen = EinDB.DatensaetzeBetroffen;
      return true;
    }

    /// <summary>
    /// Follows the same sequence as the Kläranlagen import, with seven columns, no lookup joins and
    /// a single command per row. Returns true when there is nothing to import or when every step
    /// succeeds; otherwise it sets AusStatus and returns false.
    /// </summary>
    private Boolean ImportMessdatenProbenahmestellen()
    {
      Boolean ok;

      // A zero count returns before touching the staging table or either Probenahmestellen
      // counter.
      if (this.m_nMessdatenProbenahmestellen == 0)
        return true;

      #region Cleanup temporäre Tabelle
      // Only for SQLite is the staging table emptied first, so rows from an earlier run are not
      // merged again; errors of kind Anfrage are passed as ignorable.
      if (this.m_DBMS == DBMS.SQLite)
      {
        ok = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_probenahmestellen ", fehlerArtZuIgnorieren: SYVELIO.FehlerArten.Anfrage );
        if (!ok)
        { AusStatus = EinDB.AusStatus; return false; }
      }
      #endregion Cleanup temporäre Tabelle

      // Header keys match case-insensitively, and each list is pre-sized to the expected number of
      // Probenahmestellen rows.
      Dictionary<String, List<String>> SpaltenProbenahmestellen = new Dictionary<String, List<String>>( StringComparer.OrdinalIgnoreCase )
      {
        { EinDol.Ueb(EinKontext, "Id" ), new List<String>( this.m_nMessdatenProbenahmestellen ) }
        , { EinDol.Ueb(EinKontext, "Id Ort" ), new List<String>( this.m_nMessdatenProbenahmestellen ) }
        , { EinDol.Ueb(EinKontext, "Name" ), new List<String>( this.m_nMessdatenProbenahmestellen ) }
        , { EinDol.Ueb(EinKontext, "Geog Länge" ), new List<String>( this.m_nMessdatenProbenahmestellen ) }
        , { EinDol.Ueb(EinKontext, "Geog Breite" ), new List<String>( this.m_nMessdatenProbenahmestellen ) }
        , { EinDol.Ueb(EinKontext, "Koordinatensystem" ), new List<String>( this.m_nMessdatenProbenahmestellen ) }
        , { EinDol.Ueb(EinKontext, "Bemerkungen" ), new List<String>( this.m_nMessdatenProbenahmestellen ) }
      };

      String query = String.Empty;
      if (this._istCsvImport)
        ok = LiesCsvDatei(this._importDatei, SpaltenProbenahmestellen);
      else
      {
        // Selects the seven backtick-quoted headers from the Probenahmestellen$ worksheet and
        // skips rows whose Id is empty.
        query = $@"
SELECT 
  {String.Join(",\n  ", SpaltenProbenahmestellen.Keys.Select( k => "`" + k + "`"))} 
FROM 
  `{EinDol.Ueb(EinKontext, "Probenahmestellen")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "Id")}` IS NOT NULL ";

        ok = LiesExcelTabellenblatt( query, SpaltenProbenahmestellen );
      }
      if (!ok) return false;

      // Starts at 1 and is raised before each row, so the first data row is reported as row 2,
      // after the header row.
      Int32 ix = 1;
      try
      {
        // The row count is taken from the first column list; a shorter list in another column
        // throws and is reported with the current ix.
        for (Int32 i = 0; i < SpaltenProbenahmestellen.Values.First().Count(); i++)
        {
          ix++;
          if (this.AusAbbruch )
          {
            AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
            EinDB.TransaktionAbbrechen(); 
            return false;
          }

          // Updates the progress bar on every second row and lets pending UI messages run.
          if (this.EinProgressBar != null && ix % 2 == 0)
          {
            this.EinProgressBar.Increment(1);
            Application.DoEvents();
          }

          String id = SpaltenProbenahmestellen[EinDol.Ueb(EinKontext, "Id")][i];
          String id_ort = SpaltenProbenahmestellen[EinDol.Ueb(EinKontext, "Id Ort")][i];
          String name = SpaltenProbenahmestellen[EinDol.Ueb(EinKontext, "Name")][i];
          String geog_laenge = SpaltenProbenahmestellen[EinDol.Ueb(EinKontext, "Geog Länge")][i];
          String geog_breite = SpaltenProbenahmestellen[EinDol.Ueb(EinKontext, "Geog Breite")][i];
          String koordinatensystem = SpaltenProbenahmestellen[EinDol.Ueb(EinKontext, "Koordinatensystem")][i];
          String bemerkungen = SpaltenProbenahmestellen[EinDol.Ueb(EinKontext, "Bemerkungen")][i];

          // id, id_ort and name are assigned unchanged; the coordinates pass through
          // WertOderDbNull with Double requested, and the two text columns pass through it without
          // a type.
          this.m_CmdMessdatenProbenahmestellen.Parameters["id"].Value = id;
          this.m_CmdMessdatenProbenahmestellen.Parameters["id_ort"].Value = id_ort;
          this.m_CmdMessdatenProbenahmestellen.Parameters["name"].Value = name;
          this.m_CmdMessdatenProbenahmestellen.Parameters["geog_laenge"].Value = WertOderDbNull( geog_laenge, typeof(Double) );
          this.m_CmdMessdatenProbenahmestellen.Parameters["geog_breite"].Value = WertOderDbNull( geog_breite, typeof(Double) );
          this.m_CmdMessdatenProbenahmestellen.Parameters["koordinatensystem"].Value = WertOderDbNull(koordinatensystem);
          this.m_CmdMessdatenProbenahmestellen.Parameters["bemerkungen"].Value = WertOderDbNull(bemerkungen);
          this.m_CmdMessdatenProbenahmestellen.ExecuteNonQuery();
        }

        // Updates the database statistics for the staging table before the UPDATE and INSERT read
        // it.
        ok = EinDB.SQLAktion("ANALYZE t_temp_datenimport_probenahmestellen ");
        if (!ok)
        { AusStatus = EinDB.AusStatus; return false; }
      }
      catch (Exception ex)
      {
        // Builds the same message as for Kläranlagen, with Probenahmestellen filling the {2} slot,
        // ix as the row number and the exception text below a blank line.
        AusStatus = String.Format( $"{EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile")} {{0}}\n\n{{1}}", 
                                   ix, 
                                   ex.Message,
                                   EinDol.Ueb(EinKontext, "Probenahmestellen"));
        EinDB.TransaktionAbbrechen(); 
        return false;
      }

      // Overwrites existing rows first, so the following INSERT adds only ids that were not
      // already in the table.
      if (this.EinUeberschreiben )
      {
        // No lookup tables are joined: every column is copied straight from staging, and the audit
        // columns take the current user, institute and UTC time as in the Kläranlagen UPDATE.
        query = $@"
UPDATE 
  {(this.m_DBMS == DBMS.SQLite? "\"" : "")}messdaten.t_probenahmestellen{(this.m_DBMS == DBMS.SQLite? "\"" : "")}
SET 
  id_ort = t.id_ort,
  name = t.name, 
  geog_laenge = t.geog_laenge, 
  geog_breite = t.geog_breite, 
  koordinatensystem = t.koordinatensystem,
  bemerkungen = t.bemerkungen,
  angelegt_durch_anwender = {(String.IsNullOrEmpty(this.EinAnwender) ? "NULL" : $"'{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinAnwender)}'")}, 
  angelegt_durch_institut = {(String.IsNullOrEmpty(this.EinBereich) ? "NULL" : $"'{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinBereich)}'")}, 
  angelegt_am = {$"'{DateTime.Now.ToUniversalTime():u}'"}
FROM 
  t_temp_datenimport_probenahmestellen t
WHERE 
  {(this.m_DBMS == DBMS.SQLite? "\"" : "")}messdaten.t_probenahmestellen{(this.m_DBMS == DBMS.SQLite? "\"" : "")}.id = t.id ";
        ok = EinDB.SQLAktion(query);
        if (!ok)
        { AusStatus = EinDB.AusStatus; EinDB.TransaktionAbbrechen();  return false; }

        // Saved now, because the INSERT below replaces DatensaetzeBetroffen.
        this.m_nMessdatenProbenahmestellenAktualisiert = EinDB.DatensaetzeBetroffen;
      }

      // Adds only staged ids that do not yet exist in t_probenahmestellen, so with overwriting
      // off, existing rows stay unchanged.
      query = $@"
INSERT INTO {(this.m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_probenahmestellen{(this.m_DBMS == DBMS.SQLite ? "\"" : "")} 
  ( id, id_ort, name, geog_laenge, geog_breite, koordinatensystem, bemerkungen,
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id, 
  t.id_ort,
  t.name, 
  t.geog_laenge, 
  t.geog_breite, 
  koordinatensystem, 
  t.bemerkungen, 
  {(String.IsNullOrEmpty(this.EinAnwender) ? "NULL" : $"'{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinAnwender)}'")}, 
  {(String.IsNullOrEmpty(this.EinBereich) ? "NULL" : $"'{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinBereich)}'")}, 
  {$"'{DateTime.Now.ToUniversalTime():u}'"} 
FROM 
  t_temp_datenimport_probenahmestellen t
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(this.m_DBMS == DBMS.SQLite? "\"" : "")}messdaten.t_probenahmestellen{(this.m_DBMS == DBMS.SQLite? "\"" : "")}
              WHERE 
                id = t.id 
             ) ";
      // A failed INSERT abandons the whole transaction, including any rows the UPDATE already
      // changed.
      ok = EinDB.SQLAktion(query);
      if (!ok)
      { AusStatus = EinDB.AusStatus; EinDB.TransaktionAbbrechen();  return false; }

      // From here on the field holds the number of newly inserted Probenahmestellen instead of the
      // expected row count.
      this.m_nMessdatenProbenahmestellen = EinDB.DatensaetzeBetroffen;
      return true;
    }
    #endregion Processing
  }
}
