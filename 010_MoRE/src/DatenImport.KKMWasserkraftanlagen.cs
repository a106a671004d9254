/*
 * Imports hydropower plant rows (ID, name, type, Stauhoehe, node ID) from a CSV file or an Excel
 * sheet and merges them into the KKM input tables. The rows are first read into a dictionary of
 * parallel column lists. Each row is then written through the prepared command
 * m_CmdTempKKMWasserkraftanlagen into the temporary table
 * t_temp_datenimport_kkm_wasserkraftanlagen. That table feeds set-based SQL that updates existing
 * plants (only in overwrite mode), inserts new ones and links plants to nodes in t_knoten. Each
 * SQL step has a SQLite variant, and every failure sets AusStatus and returns false, usually after
 * aborting the open transaction.
 */
namespace MoRE
{
  #region Using-Direktiven

  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Data.Common;
  using System.Linq;
  using System.Windows.Forms;

  using SYVELIO;

  #endregion


  public partial class DatenImport : IDisposable
  {
    #region Konstanten

    #region Datenbank

    #region IDs der Defaultwerte (siehe DB-Tabelle 'datenimp.t_standardwerte')
    #endregion

    #endregion

    #endregion


    #region Datenarrays

    /// <summary>
    /// Liest die Wasserkraftanlagen aus einer KKM-Eingangsdatenbank und schreibt sie in eine MoRE-Datenbank
    /// </summary>
    private bool ImportKKMWasserkraftanlagen()
    {
      // With no plants expected, nothing is read or changed and the counters keep their values.
      if (m_nWasserkraftanlagen == 0)
      {
        return true;
      }
      // Leert die temporäre Tabelle für die Wasserkraftanlagen
      if (m_DBMS == DBMS.SQLite)
      {
        // Only under SQLite is the temporary table emptied here, so rows from an earlier run are
        // not merged again.
        var brc = EinDB.SQLAktion(@"DELETE FROM t_temp_datenimport_kkm_wasserkraftanlagen ",
          FehlerArten.FA_Import);
        if (!brc)
        {
          AusStatus = EinDB.AusStatus;
          return false;
        }
      }

      // Prüft die Spaltenzuordnungen der Excel-Tabelle
      var lSpaltenzuordnungen = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
      // The keys are the translated column headings, and the comparer ignores case, so heading
      // case in the file does not matter. Each list is pre-sized to the expected row count, and
      // the reader methods fill these lists in place.
      lSpaltenzuordnungen.Add(EinDol.Ueb(EinKontext, "ID Wasserkraftanlage"), new List<string>(m_nWasserkraftanlagen));
      lSpaltenzuordnungen.Add(EinDol.Ueb(EinKontext, "Name"), new List<string>(m_nWasserkraftanlagen));
      lSpaltenzuordnungen.Add(EinDol.Ueb(EinKontext, "Typ"), new List<string>(m_nWasserkraftanlagen));
      lSpaltenzuordnungen.Add(EinDol.Ueb(EinKontext, "Stauhoehe"), new List<string>(m_nWasserkraftanlagen));
      lSpaltenzuordnungen.Add(EinDol.Ueb(EinKontext, "ID Knoten"), new List<string>(m_nWasserkraftanlagen));

      // The same variable is reused for every SQL statement that follows.
      string sSQL = string.Empty;

      // Daten lesen
      if (_istCsvImport)
      {
        // The CSV reader fills the same five lists as the Excel path, so the loop below does not
        // depend on the source.
        var brc = LiesCsvDatei(_importDatei, lSpaltenzuordnungen);
        if (!brc)
        {
          return false;
        }
      }
      else
      {
        // Lese-SQL bilden
        sSQL = $@"
SELECT 
  {string.Join(",\n  ", lSpaltenzuordnungen.Keys.Select(k => "`" + k + "`"))} 
FROM 
  `{EinDol.Ueb(EinKontext, "Wasserkraftanlagen")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "ID Wasserkraftanlage")}` IS NOT NULL ";

        // Excel-Tabelle lesen
        var brc = LiesExcelTabellenblatt(sSQL, lSpaltenzuordnungen);
        // The query selects the five translated columns from the sheet whose translated name is
        // followed by "$", and skips rows with an empty plant ID.
        if (!brc)
        {
          return false;
        }
      }

      // Starts at 1 and is incremented before each row, so the first data row is reported as row
      // 2, matching the sheet row under its heading.
      int nZeile = 1;
      try
      {
        // The row count comes from the first list added, the ID column, so the other lists must
        // have at least as many entries.
        for (int i = 0; i < lSpaltenzuordnungen.Values.First().Count; i++)
        {
          nZeile++;

          // Cancellation is checked once per row, and the open transaction is rolled back before
          // leaving.
          if (AusAbbruch)
          {
            AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
            EinDB.TransaktionAbbrechen();
            return false;
          }

          // The bar advances on every second row. DoEvents lets the UI repaint and process a
          // cancel click that sets AusAbbruch.
          if (EinProgressBar != null && nZeile % 2 == 0)
          {
            EinProgressBar.Increment(1);
            Application.DoEvents();
          }

          // Each row's values are taken by the same index i from the parallel column lists.
          string sID = lSpaltenzuordnungen[EinDol.Ueb(EinKontext, "ID Wasserkraftanlage")][i];
          string sName = lSpaltenzuordnungen[EinDol.Ueb(EinKontext, "Name")][i];
          string sTyp = lSpaltenzuordnungen[EinDol.Ueb(EinKontext, "Typ")][i];
          string sStauhoehe = lSpaltenzuordnungen[EinDol.Ueb(EinKontext, "Stauhoehe")][i];
          string sIDKnoten = lSpaltenzuordnungen[EinDol.Ueb(EinKontext, "ID Knoten")][i];

          // Wasserkraftanlagendaten speichern
          m_CmdTempKKMWasserkraftanlagen.Parameters[@"id"].Value = sID;
          // Empty names and types are stored as NULL rather than as empty text.
          if (!string.IsNullOrEmpty(sName))
          {
            m_CmdTempKKMWasserkraftanlagen.Parameters[@"name"].Value = sName;
          }
          else
          {
            m_CmdTempKKMWasserkraftanlagen.Parameters[@"name"].Value = DBNull.Value;
          }
          if (!string.IsNullOrEmpty(sTyp))
          {
            m_CmdTempKKMWasserkraftanlagen.Parameters[@"typ"].Value = sTyp;
          }
          else
          {
            m_CmdTempKKMWasserkraftanlagen.Parameters[@"typ"].Value = DBNull.Value;
          }
          // Parsing uses the current culture, so under a German culture "12,5" becomes 12.5. Empty
          // or unparseable heights become NULL.
          if (double.TryParse(sStauhoehe, out double dStauhoehe))
          {
            m_CmdTempKKMWasserkraftanlagen.Parameters[@"stauhoehe"].Value = dStauhoehe;
          }
          else
          {
            m_CmdTempKKMWasserkraftanlagen.Parameters[@"stauhoehe"].Value = DBNull.Value;
          }
          // A node ID that is not an integer becomes NULL, so that plant is later linked to no
          // node.
          if (long.TryParse(sIDKnoten, out long lIDKnoten))
          {
            m_CmdTempKKMWasserkraftanlagen.Parameters[@"id_knoten"].Value = lIDKnoten;
          }
          else
          {
            m_CmdTempKKMWasserkraftanlagen.Parameters[@"id_knoten"].Value = DBNull.Value;
          }

          // Inserts one temporary row per sheet row. An exception here is caught below and
          // reported with the current row number.
          m_CmdTempKKMWasserkraftanlagen.ExecuteNonQuery();
        }

        // Statistik aktualisieren
        {
          // ANALYZE refreshes the statistics for the temporary table before the joins below run
          // against it.
          var brc = EinDB.SQLAktion(@"ANALYZE t_temp_datenimport_kkm_wasserkraftanlagen ");
          if (!brc)
          {
            AusStatus = EinDB.AusStatus;
            return false;
          }
        }
      }
      catch (Exception e)
      {
        // The message is built as translated text, then the row number, then the exception
        // message. For example, a failure on the third data row reports row 4.
        AusStatus = string.Format(
          EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}",
          nZeile, e.Message, EinDol.Ueb(EinKontext, "Wasserkraftanlagen"));
        EinDB.TransaktionAbbrechen();
        return false;
      }

      // Zwischenspeicher für doppelte Wasserkraftanlagen-IDs einrichten
      sSQL = $@"
CREATE TEMP TABLE t_temp_knoten_mit_wasserkraftanlagen AS 
SELECT 
  id 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : "")}kkm_eingangsdaten.t_knoten{(m_DBMS == DBMS.SQLite ? "\"" : "")} 
WHERE 
  id_wasserkraftanlage IS NOT NULL ";
      {
        // Snapshots which nodes already reference a plant before any change. In non-overwrite mode
        // this list protects their existing links.
        var brc = EinDB.SQLAktion(sSQL);
        if (!brc)
        {
          AusStatus = EinDB.AusStatus;
          EinDB.TransaktionAbbrechen();
          return false;
        }
      }

      // Overwrite mode updates plants whose ID is already present. The type text is mapped to
      // t_auswahlfelder.schluessel within the translated theme, and a NULL type matches a NULL
      // wert. An unknown type yields NULL through the LEFT JOIN. The creator fields and the UTC
      // timestamp are replaced as well.
      if (EinUeberschreiben)
      {
        // Vorhandene Wasserkraftanlagen aktualisieren
        sSQL = $@"
UPDATE 
  kkm_eingangsdaten.t_wasserkraftanlagen 
SET 
  name = t.name, 
  typ = awf.schluessel, 
  stauhoehe = t.stauhoehe, 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_kkm_wasserkraftanlagen t LEFT JOIN kkm_eingangsdaten.t_auswahlfelder awf 
                                              ON        awf.thema = '{(EinDol.Ueb(EinKontext, "Wasserkraftanlagen > Typ")).AlsTextFuerSql()}' 
                                                        AND (t.typ = awf.wert 
                                                             OR 
                                                            (t.typ IS NULL AND awf.wert IS NULL)) 
WHERE 
  kkm_eingangsdaten.t_wasserkraftanlagen.id = t.id ";
        // The SQLite variant uses one correlated subquery per column and limits the update with
        // EXISTS. The dotted table name is bracketed because it is a single identifier there.
        if (m_DBMS == DBMS.SQLite)
        {
          sSQL = $@"
UPDATE 
  [kkm_eingangsdaten.t_wasserkraftanlagen] 
SET 
  name = (
      SELECT 
        name 
      FROM 
        t_temp_datenimport_kkm_wasserkraftanlagen t 
      WHERE 
        [kkm_eingangsdaten.t_wasserkraftanlagen].id = t.id 
    ), 
  typ = (
      SELECT 
        awf.schluessel 
      FROM 
        t_temp_datenimport_kkm_wasserkraftanlagen t LEFT JOIN [kkm_eingangsdaten.t_auswahlfelder] awf 
                                                    ON        awf.thema = '{(EinDol.Ueb(EinKontext, "Wasserkraftanlagen > Typ")).AlsTextFuerSql()}' 
                                                              AND (t.typ = awf.wert 
                                                                   OR 
                                                                  (t.typ IS NULL AND awf.wert IS NULL)) 
      WHERE 
        [kkm_eingangsdaten.t_wasserkraftanlagen].id = t.id 
    ), 
  stauhoehe = (
      SELECT 
        stauhoehe 
      FROM 
        t_temp_datenimport_kkm_wasserkraftanlagen t 
      WHERE 
        [kkm_eingangsdaten.t_wasserkraftanlagen].id = t.id 
    ), 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = {$"'{DateTime.UtcNow:u}'"} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_kkm_wasserkraftanlagen t 
          WHERE 
            [kkm_eingangsdaten.t_wasserkraftanlagen].id = t.id 
         ) ";
        }
        {
          var brc = EinDB.SQLAktion(sSQL);
          if (!brc)
          {
            AusStatus = EinDB.AusStatus;
            EinDB.TransaktionAbbrechen();
            return false;
          }
          // Counts only the plants updated here, and stays unchanged when not in overwrite mode.
          m_nWasserkraftanlagenAktualisiert = EinDB.DatensaetzeBetroffen;
        }
      }

      // Neue Wasserkraftanlagen anlegen
      sSQL = $@"
INSERT INTO {(m_DBMS == DBMS.SQLite ? "\"" : "")}kkm_eingangsdaten.t_wasserkraftanlagen{(m_DBMS == DBMS.SQLite ? "\"" : "")} 
  ( id, name, typ, stauhoehe, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id, 
  t.name, 
  awf.schluessel, 
  t.stauhoehe, 
  {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_kkm_wasserkraftanlagen t LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : "")}kkm_eingangsdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : "")} awf 
                                              ON        awf.thema = '{(EinDol.Ueb(EinKontext, "Wasserkraftanlagen > Typ")).AlsTextFuerSql()}' 
                                                        AND (t.typ = awf.wert 
                                                              OR 
                                                            (t.typ IS NULL AND awf.wert IS NULL)) 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(m_DBMS == DBMS.SQLite ? "\"" : "")}kkm_eingangsdaten.t_wasserkraftanlagen{(m_DBMS == DBMS.SQLite ? "\"" : "")} z 
              WHERE 
                t.id = z.id 
             ) ";
      {
        // Inserts only IDs not yet in t_wasserkraftanlagen, so in overwrite mode rows just updated
        // are not inserted again.
        var brc = EinDB.SQLAktion(sSQL);
        if (!brc)
        {
          AusStatus = EinDB.AusStatus;
          EinDB.TransaktionAbbrechen();
          return false;
        }
        // Overwrites the expected count with the number of plants actually inserted.
        m_nWasserkraftanlagen = EinDB.DatensaetzeBetroffen;
      }

      // Links plants to nodes by setting id_wasserkraftanlage on each node whose ID equals a
      // temporary row's id_knoten. Creator fields and timestamp on the node are updated too.
      sSQL = $@"
UPDATE 
  kkm_eingangsdaten.t_knoten
SET 
  id_wasserkraftanlage = t.id, 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_kkm_wasserkraftanlagen t 
WHERE 
  kkm_eingangsdaten.t_knoten.id = t.id_knoten ";
      // The SQLite form again uses a correlated subquery and ends in the same EXISTS filter, so
      // the condition appended below fits both variants.
      if (m_DBMS == DBMS.SQLite)
      {
        sSQL = $@"
UPDATE 
  [kkm_eingangsdaten.t_knoten] 
SET 
  id_wasserkraftanlage = ( 
      SELECT 
        id 
      FROM 
        t_temp_datenimport_kkm_wasserkraftanlagen t 
      WHERE 
        [kkm_eingangsdaten.t_knoten].id = t.id_knoten 
    ), 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = {$"'{DateTime.UtcNow:u}'"} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_kkm_wasserkraftanlagen t 
          WHERE 
            [kkm_eingangsdaten.t_knoten].id = t.id_knoten 
         ) ";
      }
      // Without overwrite, nodes in the snapshot keep their plant. For example, if node 7 already
      // referenced plant A, an imported plant B with node 7 leaves node 7 unchanged.
      if (!EinUeberschreiben)
      {
        sSQL += $@"
  AND NOT EXISTS ( 
                  SELECT 
                    1 
                  FROM 
                    t_temp_knoten_mit_wasserkraftanlagen alt 
                  WHERE 
                    {(m_DBMS == DBMS.SQLite ? "\"" : "")}kkm_eingangsdaten.t_knoten{(m_DBMS == DBMS.SQLite ? "\"" : "")}.id = alt.id 
                 ) ";
      }
      {
        var brc = EinDB.SQLAktion(sSQL);
        if (!brc)
        {
          AusStatus = EinDB.AusStatus;
          EinDB.TransaktionAbbrechen();
          return false;
        }
      }

      // Success returns without committing; the open transaction stays open for the caller.
      return true;
    }

    #endregion
  }
}
