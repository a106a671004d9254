/*
 * Copies a selection of the Postgres project data into a new SQLite file named MoRE.db3 beside the
 * parameter database. The ids come from the rows selected in the main grid, which must show either
 * Analysegebiete or Gewässersegmente. They go through recursive helper methods, and then one
 * SELECT is built per table from stored parameter SQL and the per-table WHERE clauses in
 * T_MoRE_SQLite-Export. After the tables are exported, views and indexes are recreated with
 * Postgres syntax rewritten for SQLite, and triggers are added that keep variables and variants
 * consistent. All of this writes to one temporary SQLite file, which is deleted unless the export
 * reaches the trigger stage and is otherwise moved to the target path.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using SYVELIO;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;

using System.Linq;
using System.Text.RegularExpressions;
using System.Data.SQLite;
using DevExpress.XtraSplashScreen;

namespace syneVo
{
  public partial class SonderfunktionenMoRE : Sonderfunktionen
  {
    /// <summary>
    /// Exportiert die ausgewählten Analysegebiete mit ihren Modellflächen und
    /// Speicherelementen bzw. die ausgewählten Gewässersegmente mit ihren
    /// Kanten und Knoten.
    /// Alle anderen verwendeten Datensätze werden ebenfalls exportiert.
    /// </summary>
    /// <param name="alleAUsUndSegmenteExportieren">
    /// <para>EZG</para>
    /// <br></br>
    /// Auf true setzen, um alle Analysegebiete und alle Teil-Analysegebiete E0 zu exportieren.
    ///
    /// <para>KKM</para>
    /// <br></br>
    /// Muss immer true sein, da für einzelne Segmente keine Ergebniswerte vorliegen.
    /// </param>
    public bool MoRE_SQLite_Export(bool alleAUsUndSegmenteExportieren = false)
    {
      SYVELIO.Dolmetscher lDol = m_FormHaupt.m_Dol;

      // The data is read from the server database, so the export is refused when the program
      // itself runs on SQLite.
      if (m_FormHaupt.m_DBMS == DBMS.SQLite)
      {
        MeldungsFenster.Zeigen(lDol.Ueb("Funktion nur unter Postgres ausführbar!"));

        return false;
      }

      FormPrjMoRESQLiteExport lFormSQLiteExport = new FormPrjMoRESQLiteExport();
      lFormSQLiteExport.EinFormHaupt = m_FormHaupt;

      // Year range and result set come from this dialog and only matter for tables whose WHERE
      // clause uses the ^JahrVon, ^JahrBis or ^ErgebnisSatz placeholders.
      if (lFormSQLiteExport.ShowDialog() != DialogResult.OK)
        return false;

      int lAusJahrVon = lFormSQLiteExport.AusJahrVon;
      int lAusJahrBis = lFormSQLiteExport.AusJahrBis;
      string lAusErgebnisSatz = lFormSQLiteExport.AusErgebnisSatz;

      // Started after the dialog closes, so the reported duration excludes the time the user
      // spends in it but includes parameter loading.
      Stopwatch lStopWatch = new Stopwatch();
      lStopWatch.Start();

      string lSQLKommandoSchiemata = "";

      // Four SQL texts are loaded from the general parameters. The table, view and index texts
      // contain a ^Schemata placeholder that is later replaced by the quoted schema list. Any
      // missing text aborts before anything is written.
      if (!m_FormHaupt.GibParAllg("SQLite-Export > Schemata", ref lSQLKommandoSchiemata, true))
        return false;

      string lSQLKommandoTabellen = "";

      if (!m_FormHaupt.GibParAllg("SQLite-Export > Tabellen", ref lSQLKommandoTabellen, true))
        return false;

      string lSQLKommandoSichten = "";

      if (!m_FormHaupt.GibParAllg("SQLite-Export > Sichten", ref lSQLKommandoSichten, true))
        return false;

      string lSQLKommandoIndizes = "";

      if (!m_FormHaupt.GibParAllg("SQLite-Export > Indizes", ref lSQLKommandoIndizes, true))
        return false;

      Dictionary<string, string> lDatenbankObjekteAusfilterDict = new Dictionary<string, string>();
      DB lDBPara = m_FormHaupt.m_DBPara;

      // Reads the table-to-WHERE-clause map from the parameter database. Tables listed here are
      // exported filtered; all others are exported in full, or empty for result tables.
      string lDatenbankObjekteAusfilterSQL =
        "SELECT" +
        "  `Tabelle`," +
        "  `WhereKlausel` " +
        "FROM" +
        "  `T_MoRE_SQLite-Export`";

      if (!lDBPara.SQLAbfrage(lDatenbankObjekteAusfilterSQL))
        return false;

      // A table listed twice keeps the clause of its last row.
      while (lDBPara.Reader.Read())
        lDatenbankObjekteAusfilterDict[lDBPara.Reader[0].ToString()] = lDBPara.Reader[1].ToString();

      lDBPara.Reader.Close();

      System.Windows.Forms.DataGridViewSelectedRowCollection lSelectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
      string lArt = string.Empty;

      // The export mode follows the table shown in the main grid. For any other grid lArt stays
      // empty, and the row loop below throws for the first selected row.
      if(m_FormHaupt.m_TabellenInfo.Id == "Knoten-Kanten-Modell > Gewässersegmente")
          lArt = "Gewässersegmente";
      else if (m_FormHaupt.m_TabellenInfo.Id == "Eingangsdaten > Analysegebiete")
          lArt = "Analysegebiete";

      if (lSelectedRows.Count == 0)
      {
        MeldungsFenster.Zeigen(lDol.Ueb("UDV", $"keine {lArt} ausgewählt!"));
        return false;
      }
      
      // SpaltenIndex returns -1 for a missing column. 'Id Analysegebiet' is required in
      // Analysegebiete mode, but segment mode also reads it in the row loop.
      int lIdAnalysegebietSpaltenIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id Analysegebiet", false);

      if (lIdAnalysegebietSpaltenIndex == -1 && lArt == "Analysegebiete")
      {
        MeldungsFenster.Zeigen(lDol.Ueb("UDV", $"kann Spalte 'Id Analysegebiet' nicht finden!"));
        return false;
      }

      int lIdSpaltenIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id", false);

      if (lIdSpaltenIndex == -1 && lArt == "Gewässersegmente")
      {
        MeldungsFenster.Zeigen(lDol.Ueb("UDV", $"kann Spalte 'Id' nicht finden!"));
        return false;
      }

      // lIdsEzg holds Analysegebiet ids. lIdsKantenEzg maps each selected segment id to its
      // Analysegebiet id, so a segment selected twice is stored once.
      List<int> lIdsEzg = new List<int>();
      Dictionary<int, int> lIdsKantenEzg = new Dictionary<int, int>();

      // Each cell value is unboxed directly as int. A null or non-int value, or a column index of
      // -1, throws; the error is shown and the whole export stops before anything is written.
      foreach (DataGridViewRow lDataGridViewRow in lSelectedRows)
      {
        try
        {
            if (lArt == "Analysegebiete")
                lIdsEzg.Add((int)lDataGridViewRow.Cells[lIdAnalysegebietSpaltenIndex].Value);
            else if (lArt == "Gewässersegmente")
                lIdsKantenEzg[(int)lDataGridViewRow.Cells[lIdSpaltenIndex].Value] = (int)lDataGridViewRow.Cells[lIdAnalysegebietSpaltenIndex].Value;
            else
                throw new ArgumentException(lDol.Ueb("UDV", "Konnte nicht ermitteln, ob Eintrags- oder Gewässermodul exportiert werden soll"));
        }
        catch (Exception ex)
        {
          MeldungsFenster.Zeigen(ex);
          return false;
        }
      }
      

      // The target is fixed as MoRE.db3 in the directory of the parameter database file. It is
      // changed only if moving the file there fails.
      string lAusspielPfad = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), "MoRE.db3");

      try
      {
        // Any wait form still open is closed first, so a fresh one with this caption is shown.
        if (m_FormHaupt.SplashScreenManager.IsSplashFormVisible)
          m_FormHaupt.SplashScreenManager.CloseWaitForm();

        m_FormHaupt.SplashScreenManager.ShowWaitForm();
        m_FormHaupt.SplashScreenManager.SetWaitFormCaption(lDol.Ueb("UDV", "Exportiere Daten aus Postgres nach SQLite"));
        

        string lTmpDB3Pfad;

        using (SQLiteExport lSQLiteExport = new SQLiteExport())
        {
          lSQLiteExport.InternaAusspielen = false;
          lSQLiteExport.EinParaPfad = m_FormHaupt.m_MDBParaPfad;

          // If Init fails, the method returns before the inner try, so no temporary file is closed
          // or deleted here.
          if (!lSQLiteExport.Init())
            return false;

          // Remains false on every early return and on exceptions, which makes the inner finally
          // delete the temporary file.
          bool lExportErfolgreich = false;

          try
          {
            // This command runs on the export's SQLite connection and is reused for every CREATE
            // VIEW and CREATE INDEX statement.
            using (SQLiteCommand lInsertCommand = new SQLiteCommand(lSQLiteExport.m_SQLite))
            {
              DBFactory lDB = m_FormHaupt.m_DB;
              string lAuswahlSchemata = "";
              string lAuswahlSchemataRegex = "";

              // lSQLKommandoSchiemata is no longer needed after this query. From here on it serves
              // as scratch text for per-table SELECTs and trigger definitions.
              if (!lDB.SQLAbfrage(lSQLKommandoSchiemata))
                return false;

              // Builds two forms of the schema list from the schema rows. For schemas a and b,
              // lAuswahlSchemata becomes 'a', 'b' for SQL IN lists, and the regex text becomes
              // a\.|b.
              while (lDB.Reader.Read())
              {
                if (lAuswahlSchemata != "")
                  lAuswahlSchemata += @", ";

                lAuswahlSchemata += $"'{lDB.Reader[0]}'";

                if (lAuswahlSchemataRegex != "")
                  lAuswahlSchemataRegex += @"\.|";

                lAuswahlSchemataRegex += lDB.Reader[0].ToString();
              }

              lDB.Reader.Close();

              // Completes the pattern to (a\.|b\.)[^\s]*. It matches a schema prefix plus
              // everything up to the next whitespace, for example metadaten.t_variablen_gesamt.
              // The schema names are inserted into the pattern unescaped.
              lAuswahlSchemataRegex = $@"({lAuswahlSchemataRegex}\.)[^\s]*";

              if (!lDB.SQLAbfrage(lSQLKommandoTabellen
                                .Replace("^Schemata", lAuswahlSchemata)))
                return false;

              m_FormHaupt.SplashScreenManager.SetWaitFormDescription(lDol.Ueb("SYVELIO", "Ermittle zu exportierende Flächen"));                          
                                    

              // The id sets must be final before the table rows are read, because the filtered
              // SELECTs below substitute them into their WHERE clauses.
              if (lArt == "Analysegebiete")
                  AnalysegebieteRekursivErmitteln(lIdsEzg, lDB);
              else
              {
                  // The key list is passed on as a list to the recursive helpers. Afterwards
                  // lIdsEzg is rebuilt from the distinct Analysegebiet values in lIdsKantenEzg, so
                  // ^EzgIds reflects the segments' Analysegebiete.
                  List<int> lIdsKanten = lIdsKantenEzg.Keys.ToList();
                  KantenRekursivErmitteln(lIdsKanten, lDB);
                  SetzeAUsZuKanten(lIdsKanten, lIdsKantenEzg, lDB);
                  lIdsEzg = lIdsKantenEzg.Values.Distinct().ToList();
              }

              Dictionary<string, string> lTabSQLDict = new Dictionary<string, string>();

              while (lDB.Reader.Read())
              {
                string lTabelle = lDB.Reader[0].ToString();

                // In Analysegebiete mode every KKM table gets the clause 1 = 2, which is never
                // true, so the table is created without rows. This only applies when
                // alleAUsUndSegmenteExportieren is false, because otherwise the unfiltered branch
                // is taken.
                if (lArt == "Analysegebiete" && lTabelle.ToUpper().StartsWith("KKM"))
                    lDatenbankObjekteAusfilterDict[lTabelle] = "1 = 2";

                // Filtered branch. The stored clause is used verbatim after placeholder
                // substitution.
                if (lDatenbankObjekteAusfilterDict.ContainsKey(lTabelle) && !alleAUsUndSegmenteExportieren)
                {
                  lSQLKommandoSchiemata = $@"
SELECT 
  * 
FROM 
  {lTabelle} 
WHERE 
  {lDatenbankObjekteAusfilterDict[lTabelle]} ";
                  // Example: with lIdsEzg = [12, 40], ^EzgIds becomes 12, 40. ^KantenIds uses the
                  // dictionary keys, and ^ErgebnisSatz is inserted as plain text without quoting.
                  lSQLKommandoSchiemata = lSQLKommandoSchiemata.Replace("^EzgIds", string.Join(@", ", lIdsEzg));
                  lSQLKommandoSchiemata = lSQLKommandoSchiemata.Replace("^KantenIds", string.Join(@", ", lIdsKantenEzg.Keys));
                  lSQLKommandoSchiemata = lSQLKommandoSchiemata.Replace("^JahrVon", lAusJahrVon.ToString());
                  lSQLKommandoSchiemata = lSQLKommandoSchiemata.Replace("^JahrBis", lAusJahrBis.ToString());
                  lSQLKommandoSchiemata = lSQLKommandoSchiemata.Replace("^ErgebnisSatz", lAusErgebnisSatz);
                }
                else
                {
                  lSQLKommandoSchiemata = $"SELECT * FROM {lTabelle} ";

                  // Unfiltered result tables are exported with WHERE 1 = 2, giving structure
                  // without rows. Tables ending in T_ABFLUSS_BAUM or T_GESAMTFLAECHE_OBERLIEGER
                  // are exempt and copied in full.
                  if ((lTabelle.ToUpper().StartsWith("ERGEBNISSE") ||
                       lTabelle.ToUpper().StartsWith("KKM_ERGEBNISSE") ||
                       lTabelle.ToUpper().StartsWith("IMMISSIONSMODUL.T_RECHEN")) &&
                      !lTabelle.ToUpper().EndsWith("T_ABFLUSS_BAUM") &&
                      !lTabelle.ToUpper().EndsWith("T_GESAMTFLAECHE_OBERLIEGER"))
                    lSQLKommandoSchiemata += " WHERE 1 = 2";
                }

                // Keyed by table name, so a table returned twice is exported once, with the last
                // statement built for it.
                lTabSQLDict[lTabelle] = lSQLKommandoSchiemata;
              }

              // All statements are collected before the reader is closed, so lDB has no open
              // result when it is handed to the per-table export.
              lDB.Reader.Close();

              foreach (KeyValuePair<string, string> paar in lTabSQLDict)
              {
                string lTabelle = paar.Key;
                lSQLKommandoSchiemata = paar.Value;
                
                m_FormHaupt.SplashScreenManager.SetWaitFormDescription(string.Format(lDol.Ueb("SYVELIO", "Exportiere Daten der Tabelle \"{0}\""), lTabelle));

                // The first table that fails ends the method with false. The finally below then
                // deletes the partial temporary file.
                if (!lSQLiteExport.UdvMobilTabelleExportieren(lDB, lSQLKommandoSchiemata, "SQL", lTabelle))
                  return false;
              }

              m_FormHaupt.SplashScreenManager.SetWaitFormDescription(lDol.Ueb("SYVELIO", "Erzeuge Sichten, Indizes und Trigger"));

              // Each view row supplies the view name in column 0 and its Postgres definition in
              // column 1.
              if (!lDB.SQLAbfrage(lSQLKommandoSichten
                                .Replace("^Schemata", lAuswahlSchemata)))
                return false;

              // Regulärer Ausdruck, der Typcasting enthält
              Regex lTypeCastRegex =
                new Regex(@"::\w+(\s(varying|precision))?(\[])?",
                          RegexOptions.IgnoreCase);

              // Turns = ANY (ARRAY[...]) into an IN list. The balancing groups skip nested
              // parentheses, and group 3 captures the array contents. Example: x = ANY (ARRAY[1,
              // 2]) becomes x IN (1, 2).
              Regex lArrayInStatementRegex =
                new Regex(@"(= ANY ((?<klammer>\()|(?<-klammer>\))|ARRAY\[(.+)][^()]*)+)",
                          RegexOptions.IgnoreCase);

              // Turns <> ALL (ARRAY[...]) into NOT IN. Example: x <> ALL (ARRAY[1, 2]) becomes x
              // NOT IN (1, 2); the lazy group stops at the first ]).
              Regex lArrayNotInStatementRegex =
                new Regex(@"(<> ALL \((\()*ARRAY\[)(.+?)\]\)",
                          RegexOptions.IgnoreCase);

              // Matches the Postgres form TRIM(BOTH FROM x), which is reduced to TRIM(x).
              Regex lTrimStatementRegex =
                new Regex(@"TRIM\s*\(BOTH FROM\s+",
                          RegexOptions.IgnoreCase);

              // Ersetzungsmethode, die Objektnamen in eckige Klammern setzt
              MatchEvaluator lSetzeEckigeKlammerMatchEval =
                new MatchEvaluator(SetzeWertInEckigeKlammern);

              while (lDB.Reader.Read())
              {
                string lSchemaname = lDB.Reader[0].ToString();
                string lDefinition = lDB.Reader[1].ToString();

                // Schema-qualified names such as metadaten.t_x are wrapped by
                // SetzeWertInEckigeKlammern. This matters because the SQLite tables carry the
                // dotted name as a single identifier.
                lDefinition = Regex.Replace(lDefinition, lAuswahlSchemataRegex, lSetzeEckigeKlammerMatchEval);
                // Casts are stripped before the array rewrites, for example ::character varying,
                // ::double precision or ::text[]. A form like ARRAY['a'::text]::text[] therefore
                // reaches those patterns as ARRAY['a'].
                lDefinition = lTypeCastRegex.Replace(lDefinition, string.Empty);
                lDefinition = lArrayInStatementRegex.Replace(lDefinition, "IN ($3)");
                lDefinition = lArrayNotInStatementRegex.Replace(lDefinition, "NOT IN ($3)");
                lDefinition = lTrimStatementRegex.Replace(lDefinition, "TRIM(");
                // Boolean literals are replaced as whole words by 1 and 0. Identifiers merely
                // containing true or false are left alone.
                lDefinition = Regex.Replace(lDefinition, @"\btrue\b", @"1", RegexOptions.IgnoreCase);
                lDefinition = Regex.Replace(lDefinition, @"\bfalse\b", @"0", RegexOptions.IgnoreCase);

                try
                {
                  lInsertCommand.CommandText =
                    $@"
CREATE VIEW [{lSchemaname}] AS 
{lDefinition}";
                  lInsertCommand.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                  // A view that cannot be created is reported with its SQL and skipped. The loop
                  // continues and the export is not marked as failed.
                  if (m_FormHaupt.SplashScreenManager.IsSplashFormVisible)
                    m_FormHaupt.SplashScreenManager.CloseWaitForm();

                  MeldungsFenster.Zeigen(ex.Message + "\n\n" + lInsertCommand.CommandText);
                }
              }

              lDB.Reader.Close();

              if (!lDB.SQLAbfrage(lSQLKommandoIndizes
                                .Replace("^Schemata", lAuswahlSchemata)))
                return false;

              // Columns are read by name, so the stored index query must return schemaname,
              // tablename, indexname and indexdef.
              while (lDB.Reader.Read())
              {
                string lSchemaname = lDB.Reader["schemaname"].ToString();
                string lTabname = lDB.Reader["tablename"].ToString();
                string lIndexname = lDB.Reader["indexname"].ToString();
                string lIndexDef = lDB.Reader["indexdef"].ToString();
                // The table is bracketed before the index name. Example: CREATE INDEX ix ON s.t
                // USING btree (id) becomes CREATE INDEX [s.t.ix] ON [s.t] (id) once the
                // Postgres-only USING btree and NULLS clauses are removed.
                lIndexDef = lIndexDef.Replace(lSchemaname + @"." + lTabname, $"[{lSchemaname}.{lTabname}]");
                lIndexDef = lIndexDef.Replace(lIndexname, $"[{lSchemaname}.{lTabname}.{lIndexname}]");
                lIndexDef = lIndexDef.Replace(" USING btree", "");
                lIndexDef = lIndexDef.Replace(" NULLS LAST", "");
                lIndexDef = lIndexDef.Replace(" NULLS FIRST", "");

                // Index creation errors are ignored without any message, so a missing index does
                // not stop the export.
                try
                {
                  lInsertCommand.CommandText = lIndexDef;
                  lInsertCommand.ExecuteNonQuery();
                }
                catch { }
              }

              lDB.Reader.Close();

              lExportErfolgreich = false;

              // The ten per-type variable metadata tables of both modules. Each receives a rename
              // trigger and, per entry in lOps, an id and a name uniqueness trigger.
              string[] lTabNamen = new string[]
              {
                "metadaten.t_modellkonstanten",
                "metadaten.t_variablen_flaeche",
                "metadaten.t_variablen_flaeche_zeit",
                "metadaten.t_variablen_punkt",
                "metadaten.t_variablen_punkt_zeit",
                "kkm_metadaten.t_modellkonstanten",
                "kkm_metadaten.t_variablen_knoten",
                "kkm_metadaten.t_variablen_knoten_zeit",
                "kkm_metadaten.t_variablen_kante",
                "kkm_metadaten.t_variablen_kante_zeit"
              };

              string[] lOps = new string[]
              {
                "insert",
                "update"
              };

              List<string> lTriggerSqlArray = new List<string>();
              // Deleting a variant removes all input values stored under that variable and variant
              // number.
              lSQLKommandoSchiemata =
                @"
CREATE TRIGGER tr_aenderungen_variante_delete
  AFTER DELETE ON [metadaten.t_variablen_varianten] 
BEGIN 

  DELETE FROM
    [eingangsdaten.t_modellkonstanten]
  WHERE
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  DELETE FROM
    [eingangsdaten.t_variablen_flaeche]
  WHERE
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  DELETE FROM
    [eingangsdaten.t_variablen_flaeche_zeit]
  WHERE
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  DELETE FROM
    [eingangsdaten.t_variablen_punktquelle]
  WHERE
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  DELETE FROM
    [eingangsdaten.t_variablen_punktquelle_zeit]
  WHERE
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

END; ";
              lTriggerSqlArray.Add(lSQLKommandoSchiemata);

              // Same cascade for the KKM module's variant table and its input tables.
              lSQLKommandoSchiemata =
                @"
CREATE TRIGGER tr_aenderungen_kkm_variante_delete
  AFTER DELETE ON [kkm_metadaten.t_variablen_varianten] 
BEGIN 

  DELETE FROM
    [kkm_eingangsdaten.t_modellkonstanten]
  WHERE
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  DELETE FROM
    [kkm_eingangsdaten.t_variablen_kante]
  WHERE
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  DELETE FROM
    [kkm_eingangsdaten.t_variablen_kante_zeit]
  WHERE
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  DELETE FROM
    [kkm_eingangsdaten.t_variablen_knoten]
  WHERE
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  DELETE FROM
    [kkm_eingangsdaten.t_variablen_knoten_zeit]
  WHERE
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

END; ";
              lTriggerSqlArray.Add(lSQLKommandoSchiemata);

              // Renumbering a variant moves its input values to the new id_var and number, so they
              // stay attached to it.
              lSQLKommandoSchiemata =
                @"
CREATE TRIGGER tr_aenderungen_variante_update
  AFTER UPDATE OF nummer ON [metadaten.t_variablen_varianten]
BEGIN 

  UPDATE [eingangsdaten.t_modellkonstanten] 
  SET 
    id_var = NEW.id_var, 
    id_variante = NEW.nummer 
  WHERE 
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  UPDATE [eingangsdaten.t_variablen_flaeche] 
  SET 
    id_var = NEW.id_var, 
    id_variante = NEW.nummer 
  WHERE 
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  UPDATE [eingangsdaten.t_variablen_flaeche_zeit] 
  SET 
    id_var = NEW.id_var, 
    id_variante = NEW.nummer 
  WHERE 
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  UPDATE [eingangsdaten.t_variablen_punktquelle] 
  SET 
    id_var = NEW.id_var, 
    id_variante = NEW.nummer 
  WHERE 
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  UPDATE [eingangsdaten.t_variablen_punktquelle_zeit] 
  SET 
    id_var = NEW.id_var, 
    id_variante = NEW.nummer 
  WHERE 
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

END; ";
              lTriggerSqlArray.Add(lSQLKommandoSchiemata);

              // Same renumbering cascade for the KKM module's variant table.
              lSQLKommandoSchiemata =
                @"
CREATE TRIGGER tr_kkm_aenderungen_variante_update
  AFTER UPDATE OF nummer ON [kkm_metadaten.t_variablen_varianten]
BEGIN 

  UPDATE [kkm_eingangsdaten.t_modellkonstanten] 
  SET 
    id_var = NEW.id_var, 
    id_variante = NEW.nummer 
  WHERE 
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  UPDATE [kkm_eingangsdaten.t_variablen_kante] 
  SET 
    id_var = NEW.id_var, 
    id_variante = NEW.nummer 
  WHERE 
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  UPDATE [kkm_eingangsdaten.t_variablen_kante_zeit] 
  SET 
    id_var = NEW.id_var, 
    id_variante = NEW.nummer 
  WHERE 
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  UPDATE [kkm_eingangsdaten.t_variablen_knoten] 
  SET 
    id_var = NEW.id_var, 
    id_variante = NEW.nummer 
  WHERE 
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

  UPDATE [kkm_eingangsdaten.t_variablen_knoten_zeit] 
  SET 
    id_var = NEW.id_var, 
    id_variante = NEW.nummer 
  WHERE 
        id_var = OLD.id_var 
    AND id_variante = OLD.nummer ;

END; ";
              lTriggerSqlArray.Add(lSQLKommandoSchiemata);

              // Template with {0} as the trigger suffix and {1} as the table. Renaming a variable
              // copies the new name into both t_variablen_gesamt tables and into measure effects
              // that referenced the old name.
              lSQLKommandoSchiemata =
                @"
CREATE TRIGGER tr_{0}_name
  AFTER UPDATE OF name ON [{1}]
BEGIN 

  UPDATE 
    [metadaten.t_variablen_gesamt] 
  SET 
    name = NEW.name 
  WHERE 
    id = NEW.id_var; 

  UPDATE 
    [kkm_metadaten.t_variablen_gesamt] 
  SET 
    name = NEW.name 
  WHERE 
    id = NEW.id_var; 

  UPDATE 
    [kkm_szenarien.t_massnahmen_wirkungen] 
  SET 
    variablen_name = NEW.name 
  WHERE 
    variablen_name = OLD.name; 

END; ";
              // Dots become underscores in the trigger name. Example: metadaten.t_modellkonstanten
              // yields tr_metadaten_t_modellkonstanten_name.
              foreach (string lTableName in lTabNamen)
                lTriggerSqlArray.Add(string.Format(lSQLKommandoSchiemata, lTableName.Replace(".", "_"), lTableName));

              // Template with {2}/{3} as the operation and {4} as an optional column list. After
              // the change, the whole operation rolls back if any of the ten tables holds the same
              // id_var under a different name.
              lSQLKommandoSchiemata =
                @"
CREATE TRIGGER tr_{2}_{0}_pruefung_variablenid_eindeutig
  AFTER {3} {4}ON [{1}]
WHEN EXISTS
  ( 
    SELECT 
      1 
    FROM 
      ( 
        SELECT 
          id_var, 
          name 
        FROM 
          [metadaten.t_modellkonstanten] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [metadaten.t_variablen_flaeche] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [metadaten.t_variablen_flaeche_zeit] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [metadaten.t_variablen_punkt] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [metadaten.t_variablen_punkt_zeit] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [kkm_metadaten.t_modellkonstanten] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [kkm_metadaten.t_variablen_kante] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [kkm_metadaten.t_variablen_kante_zeit] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [kkm_metadaten.t_variablen_knoten] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [kkm_metadaten.t_variablen_knoten_zeit] 
      ) sub 
    WHERE 
          sub.id_var = NEW.id_var 
      AND sub.name <> NEW.name 
  ) 

BEGIN 

  SELECT 
    RAISE(ROLLBACK, 'Id der Variablen ist nicht schemaübergreifend eindeutig!');

END; ";

              // Builds 20 triggers. INSERT gets an empty {4}, while UPDATE fires only OF id_var;
              // for example tr_update_metadaten_t_variablen_punkt_pruefung_variablenid_eindeutig.
              foreach (string lTableName in lTabNamen)
                foreach (string lOp in lOps)
                  lTriggerSqlArray.Add(string.Format(lSQLKommandoSchiemata, lTableName.Replace(".", "_"), lTableName, lOp, lOp.ToUpper(),
                    lOp == "update" ? 
                    "OF id_var " : 
                    string.Empty));

              // Mirror of the id check. It rolls back when the same name exists under a different
              // id_var in any of the ten tables.
              lSQLKommandoSchiemata =
                @"
CREATE TRIGGER tr_{2}_{0}_pruefung_variablenname_eindeutig
  AFTER {3} {4}ON [{1}]
WHEN EXISTS
  ( 
    SELECT 
      1 
    FROM 
      ( 
        SELECT 
          id_var, 
          name 
        FROM 
          [metadaten.t_modellkonstanten] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [metadaten.t_variablen_flaeche] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [metadaten.t_variablen_flaeche_zeit] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [metadaten.t_variablen_punkt] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [metadaten.t_variablen_punkt_zeit] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [kkm_metadaten.t_modellkonstanten] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [kkm_metadaten.t_variablen_kante] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [kkm_metadaten.t_variablen_kante_zeit] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [kkm_metadaten.t_variablen_knoten] 
        UNION ALL 
        SELECT 
          id_var, 
          name 
        FROM 
          [kkm_metadaten.t_variablen_knoten_zeit] 
      ) sub 
    WHERE 
          sub.id_var <> NEW.id_var 
      AND sub.name = NEW.name 
  ) 

BEGIN 

  SELECT 
    RAISE(ROLLBACK, 'Name der Variablen ist nicht schemaübergreifend eindeutig!');

END; ";
              // Another 20 triggers. Here the update variant fires only when name changes.
              foreach (string lTableName in lTabNamen)
                foreach (string lOp in lOps)
                  lTriggerSqlArray.Add(string.Format(lSQLKommandoSchiemata, lTableName.Replace(".", "_"), lTableName, lOp, lOp.ToUpper(),
                    lOp == "update" ?
                    "OF name " :
                    string.Empty));

              // Changing a variable's type removes its rows from every type-specific metadata
              // table of the module. Which table applies depends on art, and the old rows would no
              // longer match it.
              lSQLKommandoSchiemata =
                @"
CREATE TRIGGER tr_metadaten_variablen_gesamt_aenderungen_variablentyp
  AFTER UPDATE OF art ON [metadaten.t_variablen_gesamt]
BEGIN

  DELETE FROM
    [metadaten.t_modellkonstanten]
  WHERE
    id_var = OLD.id;

  DELETE FROM
    [metadaten.t_variablen_flaeche]
  WHERE
    id_var = OLD.id;

  DELETE FROM
    [metadaten.t_variablen_flaeche_zeit]
  WHERE
    id_var = OLD.id;

  DELETE FROM
    [metadaten.t_variablen_punkt]
  WHERE
    id_var = OLD.id;

  DELETE FROM
    [metadaten.t_variablen_punkt_zeit]
  WHERE
    id_var = OLD.id;

END; ";
              lTriggerSqlArray.Add(lSQLKommandoSchiemata);

              // Same type-change cleanup for the KKM metadata tables.
              lSQLKommandoSchiemata =
                @"
CREATE TRIGGER tr_kkm_metadaten_variablen_gesamt_aenderungen_variablentyp
  AFTER UPDATE OF art ON [kkm_metadaten.t_variablen_gesamt]
BEGIN

  DELETE FROM
    [kkm_metadaten.t_modellkonstanten]
  WHERE
    id_var = OLD.id;

  DELETE FROM
    [kkm_metadaten.t_variablen_kante]
  WHERE
    id_var = OLD.id;

  DELETE FROM
    [kkm_metadaten.t_variablen_kante_zeit]
  WHERE
    id_var = OLD.id;

  DELETE FROM
    [kkm_metadaten.t_variablen_knoten]
  WHERE
    id_var = OLD.id;

  DELETE FROM
    [kkm_metadaten.t_variablen_knoten_zeit]
  WHERE
    id_var = OLD.id;

END; ";
              lTriggerSqlArray.Add(lSQLKommandoSchiemata);

              // Deleting a variable also deletes the measure effects that refer to its id.
              lSQLKommandoSchiemata =
                @"
CREATE TRIGGER tr_metadaten_variablen_gesamt_delete
  AFTER DELETE ON [metadaten.t_variablen_gesamt] 
BEGIN 

  DELETE FROM 
    [kkm_szenarien.t_massnahmen_wirkungen] 
  WHERE 
    id_var = OLD.id ; 

END; ";
              lTriggerSqlArray.Add(lSQLKommandoSchiemata);

              lSQLKommandoSchiemata =
                @"
CREATE TRIGGER tr_kkm_metadaten_variablen_gesamt_delete
  AFTER DELETE ON [kkm_metadaten.t_variablen_gesamt] 
BEGIN 

  DELETE FROM 
    [kkm_szenarien.t_massnahmen_wirkungen] 
  WHERE 
    id_var = OLD.id ; 

END; ";
              lTriggerSqlArray.Add(lSQLKommandoSchiemata);

              // Looks up id_var by name across both t_variablen_gesamt tables. In SQLite a scalar
              // subquery with no matching row yields NULL, so an unknown name leaves id_var NULL.
              lSQLKommandoSchiemata =
                @"
CREATE TRIGGER tr_kkm_szenarien_massnahmen_wirkungen_update_variablenname
  AFTER UPDATE OF variablen_name ON [kkm_szenarien.t_massnahmen_wirkungen] 
BEGIN 

  UPDATE 
    [kkm_szenarien.t_massnahmen_wirkungen] 
  SET 
    id_var = ( 
              SELECT 
                id 
              FROM 
                ( 
                  SELECT 
                    id, 
                    name 
                  FROM 
                    [metadaten.t_variablen_gesamt] 
                  UNION ALL 
                  SELECT 
                    id, 
                    name 
                  FROM 
                    [kkm_metadaten.t_variablen_gesamt] 
                ) sub 
              WHERE 
                sub.name = NEW.variablen_name 
             ) 
  WHERE 
    id = NEW.id ;

END; ";
              lTriggerSqlArray.Add(lSQLKommandoSchiemata);

              // Same id lookup for newly inserted measure effects, which only need to supply
              // variablen_name.
              lSQLKommandoSchiemata =
                @"
CREATE TRIGGER tr_kkm_szenarien_massnahmen_wirkungen_insert
  AFTER INSERT ON [kkm_szenarien.t_massnahmen_wirkungen] 
BEGIN 

  UPDATE 
    [kkm_szenarien.t_massnahmen_wirkungen] 
  SET 
    id_var = ( 
              SELECT 
                id 
              FROM 
                ( 
                  SELECT 
                    id, 
                    name 
                  FROM 
                    [metadaten.t_variablen_gesamt] 
                  UNION ALL 
                  SELECT 
                    id, 
                    name 
                  FROM 
                    [kkm_metadaten.t_variablen_gesamt] 
                ) sub 
              WHERE 
                sub.name = NEW.variablen_name 
             ) 
  WHERE 
    id = NEW.id ;

END; ";
              lTriggerSqlArray.Add(lSQLKommandoSchiemata);

              // 60 trigger statements in all: 4 variant cascades, 10 rename triggers, 40
              // uniqueness checks and 6 further cascades.
              using (SQLiteCommand lCommand = new SQLiteCommand(lSQLiteExport.m_SQLite))
              {
                foreach (string lTriggerSql in lTriggerSqlArray)
                {
                  // A failing trigger is reported and skipped. The remaining triggers are still
                  // created.
                  try
                  {
                    lCommand.CommandText = lTriggerSql;
                    lCommand.ExecuteNonQuery();
                  }
                  catch (Exception ex)
                  {
                    if (m_FormHaupt.SplashScreenManager.IsSplashFormVisible)
                      m_FormHaupt.SplashScreenManager.CloseWaitForm();

                    MeldungsFenster.Zeigen(ex);
                  }
                }
              }

              // Set after the triggers whatever their individual outcome, so only a failed table
              // export or an exception causes the temporary file to be deleted.
              lExportErfolgreich = true;
              
              lSQLiteExport.SQLite_Analysieren();
              // The path is captured inside the block, and every earlier exit returns false, so
              // lTmpDB3Pfad is always set when the copy step runs.
              lTmpDB3Pfad = lSQLiteExport.m_TmpDB3Pfad;
            }
          }
          finally
          {
            // The connection is closed before any deletion or move, so the temporary file can be
            // handled afterwards.
            lSQLiteExport.m_SQLite.Close();

            if (!lExportErfolgreich)
              File.Delete(lSQLiteExport.m_TmpDB3Pfad);
          }
        }

        try
        {
          m_FormHaupt.SplashScreenManager.SetWaitFormDescription(string.Format(lDol.Ueb("SYVELIO", "Kopiere Datei nach {0}"), Path.GetDirectoryName(lAusspielPfad)));

          // Any existing MoRE.db3 is removed first because File.Move does not overwrite. If either
          // step fails, the user picks another target.
          File.Delete(lAusspielPfad);
          File.Move(lTmpDB3Pfad, lAusspielPfad);
        }
        catch (Exception)
        {
          if (m_FormHaupt.SplashScreenManager.IsSplashFormVisible)
            m_FormHaupt.SplashScreenManager.CloseWaitForm();

          SaveFileDialog lSaveFileDialog = new SaveFileDialog();
          lSaveFileDialog.RestoreDirectory = true;
          lSaveFileDialog.Title = "Wählen Sie die Ziel-SQLite-Datenbank";
          lSaveFileDialog.OverwritePrompt = true;
          lSaveFileDialog.FileName = "MoRE.db3";
          lSaveFileDialog.Filter = "SQLite-Datenbank(*.db3)|*.db3|Alle Dateien (*.*)|*.*";

          // The copy overwrites an existing file and then removes the temporary one. Cancelling
          // the dialog returns true without showing the success message.
          if (lSaveFileDialog.ShowDialog() == DialogResult.OK)
          {
            try
            {
              lAusspielPfad = lSaveFileDialog.FileName;
              File.Copy(lTmpDB3Pfad, lAusspielPfad, true);
              File.Delete(lTmpDB3Pfad);
            }
            catch (Exception ex)
            {
              MeldungsFenster.Zeigen(ex);
              return false;
            }
          }
          else
            return true;
        }

        // The wait form is closed before the success box is shown.
        if (m_FormHaupt.SplashScreenManager.IsSplashFormVisible)
          m_FormHaupt.SplashScreenManager.CloseWaitForm();

        // The elapsed time covers everything after the dialog, including id determination, export
        // and the final move or copy.
        string lDauerString = Allgemein.FormatiereDauer(lStopWatch.ElapsedMilliseconds);
        MessageBox.Show(string.Format(lDol.Ueb("Daten erfolgreich in {0} nach \"{1}\" exportiert."), lDauerString, lAusspielPfad),
                        lDol.Ueb("UDV", "SQLite-Export"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
        return true;
      }
      finally
      {
        // Closes a wait form left open by any return or exception inside the try.
        if (m_FormHaupt.SplashScreenManager.IsSplashFormVisible)
          m_FormHaupt.SplashScreenManager.CloseWaitForm();
      }
    }
  }
}
