/*
 * Imports weir records (Querbauwerke) from a CSV file or an Excel sheet into the database. Each
 * row is first written into the staging table t_temp_datenimport_kkm_querbauwerke through the
 * prepared command m_CmdTempKKMQuerbauwerke. Set-based SQL then updates existing t_querbauwerke
 * rows when overwriting is on and inserts the missing ones. It does the same for the
 * weir-to-segment assignments in t_kanten_querbauwerke. SQLite and the other DBMS get different
 * SQL text for quoting and UPDATE syntax, and every failure after the staging loop aborts the
 * active transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SYVELIO;

namespace MoRE
{
  public partial class DatenImport : IDisposable
  {
    /// <summary>
    /// Importiert die Querbauwerksdaten.
    /// </summary>
    /// <returns>true wenn der Import erfolgreich war. 
    /// Bei einem Fehler
    /// false und eine Beschreibung ist in der AusStatus-Property.
    /// </returns>
    private bool ImportKKMQuerbauwerke()
    {
      // Holds the result of each database or read step; every step is checked before the next one
      // runs.
      bool ok = true;

      // With no records announced there is nothing to read, and that counts as success without
      // touching the database.
      if (m_nQuerbauwerke == 0)
      {
        return true;
      }

      if (m_DBMS == DBMS.SQLite)
      {
        // Empties the staging table so rows from an earlier import on the same SQLite connection
        // do not mix into this run.
        ok = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_kkm_querbauwerke ", FehlerArten.Ignorieren);
        if (!ok) { AusStatus = EinDB.AusStatus; return false; }
      }

      // Maps each translated column header to the list of its cell values, with one list per
      // column. The lookup ignores case, so a header written "NAME" in the file still matches.
      var spaltenNamen = new Dictionary<string, List<string>>(
        StringComparer.OrdinalIgnoreCase
      );
      // Each list is pre-sized to the announced record count; the reader methods are expected to
      // append one value per record to every list.
      spaltenNamen.Add(EinDol.Ueb(EinKontext, "ID Querbauwerk"), new List<string>(m_nQuerbauwerke));
      spaltenNamen.Add(EinDol.Ueb(EinKontext, "Name"), new List<string>(m_nQuerbauwerke));
      spaltenNamen.Add(EinDol.Ueb(EinKontext, "Typ"), new List<string>(m_nQuerbauwerke));
      spaltenNamen.Add(EinDol.Ueb(EinKontext, "Rechtswert"), new List<string>(m_nQuerbauwerke));
      spaltenNamen.Add(EinDol.Ueb(EinKontext, "Hochwert"), new List<string>(m_nQuerbauwerke));
      spaltenNamen.Add(EinDol.Ueb(EinKontext, "Koordinatensystem"), new List<string>(m_nQuerbauwerke));
      spaltenNamen.Add(EinDol.Ueb(EinKontext, "ID Gewässersegment"), new List<string>(m_nQuerbauwerke));

      #region Werte aus Datei einlesen
      string q = string.Empty;
      if (_istCsvImport)
      {
        // For CSV the readers match the file's headers against the dictionary keys and fill the
        // lists.
        ok = LiesCsvDatei(_importDatei, spaltenNamen);
      }
      else
      {
        // Builds a query on the Excel sheet named "<translated Querbauwerke>$", selecting every
        // mapped column in backticks and skipping rows whose ID cell is empty.
        q = string.Format(
          @"
SELECT 
  {2} 
FROM 
  `{0}$` 
WHERE 
  `{1}` IS NOT NULL ",
          EinDol.Ueb(EinKontext, "Querbauwerke"),
          EinDol.Ueb(EinKontext, "ID Querbauwerk"),
          string.Join(",\n  ", spaltenNamen.Keys.Select(k => "`" + k + "`"))
        );
        ok = LiesExcelTabellenblatt(q, spaltenNamen);
      }

      // The reader has already set AusStatus on failure.
      if (!ok) return false;
      #endregion Werte aus Datei einlesen


      // Starts at 1 and is incremented before each record, so the first record reports 2 and the
      // fifth reports 6 in the error message.
      int cnt = 1;
      try
      {
        // JE DATENSATZ...
        for (int i = 0; i < spaltenNamen.Values.First().Count; i++)
        {
          cnt++;
          // Checked once per record, so a cancel request takes effect before the next row is
          // written.
          if (AusAbbruch)
          {
            AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
            // TRANSAKTION AKTIV!
            EinDB.TransaktionAbbrechen();
            return false;
          }
          // Advances the bar only on even counts, so 10 records move it 5 steps; DoEvents keeps
          // the form responsive and lets a cancel click set AusAbbruch.
          if (EinProgressBar != null && cnt % 2 == 0)
          {
            EinProgressBar.Increment(1);
            System.Windows.Forms.Application.DoEvents();
          }

          // All lists are read at the same index i. The loop length comes from the first list, so
          // every other list must be at least as long or the indexer throws into the catch below.
          var id = spaltenNamen[EinDol.Ueb(EinKontext, "ID Querbauwerk")][i];
          var name = spaltenNamen[EinDol.Ueb(EinKontext, "Name")][i];
          var typ = spaltenNamen[EinDol.Ueb(EinKontext, "Typ")][i];
          var rechtswert = spaltenNamen[EinDol.Ueb(EinKontext, "Rechtswert")][i];
          var hochwert = spaltenNamen[EinDol.Ueb(EinKontext, "Hochwert")][i];
          var koordSys = spaltenNamen[EinDol.Ueb(EinKontext, "Koordinatensystem")][i];
          var idKante = spaltenNamen[EinDol.Ueb(EinKontext, "ID Gewässersegment")][i];

          // long.Parse throws on an empty or non-numeric ID, which ends the import through the
          // catch with the current row number.
          m_CmdTempKKMQuerbauwerke.Parameters["id"].Value = long.Parse(id);
          // Empty or missing text is stored as NULL instead of an empty string.
          if (!string.IsNullOrEmpty(name))
          {
            m_CmdTempKKMQuerbauwerke.Parameters["name"].Value = name;
          }
          else
          {
            m_CmdTempKKMQuerbauwerke.Parameters["name"].Value = DBNull.Value;
          }
          if (!string.IsNullOrEmpty(typ))
          {
            m_CmdTempKKMQuerbauwerke.Parameters["typ"].Value = typ;
          }
          else
          {
            m_CmdTempKKMQuerbauwerke.Parameters["typ"].Value = DBNull.Value;
          }
          double rechts;
          // Uses the current culture's number format; a value that cannot be parsed, or an empty
          // cell, becomes NULL instead of failing the import.
          if (double.TryParse(rechtswert, out rechts))
          {
            m_CmdTempKKMQuerbauwerke.Parameters["rechts"].Value = rechts;
          }
          else
          {
            m_CmdTempKKMQuerbauwerke.Parameters["rechts"].Value = DBNull.Value;
          }
          double hoch;
          if (double.TryParse(hochwert, out hoch))
          {
            m_CmdTempKKMQuerbauwerke.Parameters["hoch"].Value = hoch;
          }
          else
          {
            m_CmdTempKKMQuerbauwerke.Parameters["hoch"].Value = DBNull.Value;
          }
          if (!string.IsNullOrEmpty(koordSys))
          {
            m_CmdTempKKMQuerbauwerke.Parameters["koordinatensystem"].Value = koordSys;
          }
          else
          {
            m_CmdTempKKMQuerbauwerke.Parameters["koordinatensystem"].Value = DBNull.Value;
          }

          // The segment ID is mandatory in the same way as the weir ID; an unparsable value
          // throws.
          m_CmdTempKKMQuerbauwerke.Parameters["id_kante"].Value = long.Parse(idKante);

          // Writes one staging row per record, reusing the same command and overwriting its
          // parameter values each time.
          m_CmdTempKKMQuerbauwerke.ExecuteNonQuery();

        } // Import je Datensatz (ENDE) 

        // Refreshes planner statistics on the filled staging table before the set-based statements
        // below read it.
        ok = EinDB.SQLAktion("ANALYZE t_temp_datenimport_kkm_querbauwerke ");
        if (!ok) { AusStatus = EinDB.AusStatus; return false; }


      } // TRY (ENDE)
      catch (Exception ex)
      {
        // Reports the record counter and the exception text, then rolls back the transaction the
        // import runs in.
        AusStatus = string.Format(
          EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}",
          cnt, ex.Message, EinDol.Ueb(EinKontext, "Querbauwerke"));

        // TRANSAKTION AKTIV!
        EinDB.TransaktionAbbrechen();

        return false;
      }

      // TEMP TABLE SCHON VORHANDENER KANTEN MIT QUERBAUWERKEN-Verknuepfungen
      q = string.Format(
@"
CREATE TEMP TABLE t_temp_kanten_mit_querbauwerken AS 
SELECT 
  id_querbauwerk 
FROM 
  {0}kkm_eingangsdaten.t_kanten_querbauwerke{0} ",
        m_DBMS == DBMS.SQLite ? "\"" : ""
      );
      // Copies the weir IDs of all existing segment assignments into a session temp table; SQLite
      // needs the dotted table name quoted as one identifier.
      ok = EinDB.SQLAktion(q);
      if (!ok) { AusStatus = EinDB.AusStatus; EinDB.TransaktionAbbrechen(); return false; }

      // querbauwerke, die schon vorhanden sind UPDATEN typ, name, etc...
      if (EinUeberschreiben)
      {
        // Translates the text values of type and coordinate system into keys through
        // t_auswahlfelder, matched by theme. A NULL text matches an entry whose wert is NULL, and
        // a value without an entry yields a NULL key. Only rows whose id is already in
        // t_querbauwerke are changed, and the creator, institute and UTC timestamp columns are
        // overwritten.
        q = string.Format(
@"
UPDATE 
  kkm_eingangsdaten.t_querbauwerke 
SET 
  name = t.name, 
  typ = awft.schluessel, 
  rechts = t.rechts, 
  hoch = t.hoch, 
  koordinatensystem = awfk.schluessel, 
  angelegt_durch_anwender = {2}, 
  angelegt_durch_institut = {3}, 
  angelegt_am = {4} 
FROM 
  t_temp_datenimport_kkm_querbauwerke t LEFT JOIN kkm_eingangsdaten.t_auswahlfelder awft 
                                        ON        awft.thema = '{0}' 
                                                  AND (t.typ = awft.wert 
                                                       OR 
                                                      (t.typ IS NULL AND awft.wert IS NULL)) 
                                        LEFT JOIN kkm_eingangsdaten.t_auswahlfelder awfk 
                                        ON        awfk.thema = '{1}' 
                                                  AND (t.koordinatensystem = awfk.wert 
                                                       OR 
                                                      (t.koordinatensystem IS NULL AND awfk.wert IS NULL)) 
WHERE 
  kkm_eingangsdaten.t_querbauwerke.id = t.id ",
EinDol.Ueb(EinKontext, "Querbauwerke > Typ").AlsTextFuerSql(),
EinDol.Ueb(EinKontext, "Koordinatensystem").AlsTextFuerSql(),
string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
string.Format("'{0:u}'", DateTime.UtcNow)
          );

        // The SQLite variant sets each column with a correlated subquery on the same id. EXISTS
        // limits the update to ids present in the staging table, so other rows keep their values.
        if (m_DBMS == DBMS.SQLite)
        {
          // UPDATE SQLITE
          q = string.Format(
@"
UPDATE 
  [kkm_eingangsdaten.t_querbauwerke] 
SET 
  name = (
      SELECT 
        name 
      FROM 
        t_temp_datenimport_kkm_querbauwerke t 
      WHERE 
        [kkm_eingangsdaten.t_querbauwerke].id = t.id 
    ), 
  typ = (
      SELECT 
        awf.schluessel 
      FROM 
        t_temp_datenimport_kkm_querbauwerke t LEFT JOIN [kkm_eingangsdaten.t_auswahlfelder] awf 
                                              ON        awf.thema = '{0}' 
                                                        AND (t.typ = awf.wert 
                                                             OR 
                                                            (t.typ IS NULL AND awf.wert IS NULL)) 
      WHERE 
        [kkm_eingangsdaten.t_querbauwerke].id = t.id 
    ), 
  rechts = (
      SELECT 
          rechts 
      FROM 
          t_temp_datenimport_kkm_querbauwerke t 
      WHERE 
          [kkm_eingangsdaten.t_querbauwerke].id = t.id 
    ), 
  hoch = (
      SELECT 
          hoch 
      FROM 
          t_temp_datenimport_kkm_querbauwerke t 
      WHERE 
          [kkm_eingangsdaten.t_querbauwerke].id = t.id 
    ), 
  koordinatensystem = (
      SELECT 
        awf.schluessel 
      FROM 
        t_temp_datenimport_kkm_querbauwerke t LEFT JOIN [kkm_eingangsdaten.t_auswahlfelder] awf 
                                              ON        awf.thema = '{1}' 
                                                        AND (t.koordinatensystem = awf.wert 
                                                             OR 
                                                            (t.koordinatensystem IS NULL AND awf.wert IS NULL)) 
      WHERE 
        [kkm_eingangsdaten.t_querbauwerke].id = t.id 
    ), 
  angelegt_durch_anwender = {2}, 
  angelegt_durch_institut = {3}, 
  angelegt_am = {4} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_kkm_querbauwerke t 
          WHERE 
            [kkm_eingangsdaten.t_querbauwerke].id = t.id 
         ) ",
EinDol.Ueb(EinKontext, "Querbauwerke > Typ").AlsTextFuerSql(),
EinDol.Ueb(EinKontext, "Koordinatensystem").AlsTextFuerSql(),
string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
string.Format("'{0:u}'", DateTime.UtcNow)
            );
        }
        ok = EinDB.SQLAktion(q);
        if (!ok) { AusStatus = EinDB.AusStatus; EinDB.TransaktionAbbrechen(); return false; }

        // Stores how many existing weirs were updated; this runs before the insert, so newly
        // inserted rows cannot be counted here.
        m_nQuerbauwerkeAktualisiert = EinDB.DatensaetzeBetroffen;
      }

      // querbauwerke, die noch nicht vorhanden sind INSERTEN typ, name, etc...
      q = string.Format(
@"
INSERT INTO {0}kkm_eingangsdaten.t_querbauwerke{0} 
  ( id, name, typ, rechts, hoch, koordinatensystem, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id, 
  t.name, 
  awft.schluessel, 
  t.rechts, 
  t.hoch, 
  awfk.schluessel, 
  {3}, 
  {4}, 
  {5} 
FROM 
  t_temp_datenimport_kkm_querbauwerke t LEFT JOIN {0}kkm_eingangsdaten.t_auswahlfelder{0} awft 
                                        ON        awft.thema = '{1}' 
                                                  AND (t.typ = awft.wert 
                                                       OR 
                                                      (t.typ IS NULL AND awft.wert IS NULL)) 
                                        LEFT JOIN {0}kkm_eingangsdaten.t_auswahlfelder{0} awfk 
                                        ON        awfk.thema = '{2}' 
                                                  AND (t.koordinatensystem = awfk.wert 
                                                       OR 
                                                      (t.koordinatensystem IS NULL AND awfk.wert IS NULL)) 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}kkm_eingangsdaten.t_querbauwerke{0} z 
              WHERE 
                t.id = z.id 
             ) ",
m_DBMS == DBMS.SQLite ? "\"" : "",
EinDol.Ueb(EinKontext, "Querbauwerke > Typ").AlsTextFuerSql(),
EinDol.Ueb(EinKontext, "Koordinatensystem").AlsTextFuerSql(),
string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
string.Format("'{0:u}'", DateTime.UtcNow)
        );
      // Inserts only staging rows whose id does not exist yet, with the same key translation as
      // the update.
      ok = EinDB.SQLAktion(q);
      if (!ok) { AusStatus = EinDB.AusStatus; EinDB.TransaktionAbbrechen(); return false; }

      // From here on the field holds the number of newly inserted weirs, no longer the number of
      // records read.
      m_nQuerbauwerke = EinDB.DatensaetzeBetroffen;


      // KANTEN_QUERBAWERKE-Zuordnung UPDATEN
      if (EinUeberschreiben)
      {
        // Moves each existing assignment of an imported weir to the segment given in the file and
        // restamps its creator fields.
        q = string.Format(
@"
UPDATE 
  kkm_eingangsdaten.t_kanten_querbauwerke
SET 
  id_kante = t.id_kante, 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
FROM 
  t_temp_datenimport_kkm_querbauwerke t 
WHERE 
  kkm_eingangsdaten.t_kanten_querbauwerke.id_querbauwerk = t.id ",
string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
string.Format("'{0:u}'", DateTime.UtcNow)
        );

        // SQLite form of the same update, using a correlated subquery and an EXISTS filter on
        // id_querbauwerk.
        if (m_DBMS == DBMS.SQLite)
        {
          // UPDATE SQLITE [KANTEN_QUERBAWERKE]
          q = string.Format(
@"
UPDATE 
  [kkm_eingangsdaten.t_kanten_querbauwerke] 
SET 
  id_kante = ( 
      SELECT 
        id_kante 
      FROM 
        t_temp_datenimport_kkm_querbauwerke t 
      WHERE 
        [kkm_eingangsdaten.t_kanten_querbauwerke].id_querbauwerk = t.id 
    ), 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_kkm_querbauwerke t 
          WHERE 
            [kkm_eingangsdaten.t_kanten_querbauwerke].id_querbauwerk = t.id 
         ) ",
string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
string.Format("'{0:u}'", DateTime.UtcNow)
            );
        }
        ok = EinDB.SQLAktion(q);
        if (!ok) { AusStatus = EinDB.AusStatus; EinDB.TransaktionAbbrechen(); return false; }
      }


      // KANTEN_QUERBAWERKE-Zuordnung INSERTEN
      // TEMP fuer id_querbauwerk, id_kante erzeugen und dann statt INSERT ... SELECT ...
      // nur in die VORHANDENE in TEMP TABLE INSERTEN ... !!
      q = @"
CREATE TEMP TABLE t_temp_kanten_querbauwerke AS 
SELECT 
  id_kante, 
  id AS id_querbauwerk 
FROM 
  t_temp_datenimport_kkm_querbauwerke ;

CREATE UNIQUE INDEX i_temp_kanten_querbauwerke 
ON t_temp_kanten_querbauwerke (id_kante, id_querbauwerk) ; 

ANALYZE t_temp_kanten_querbauwerke ; ";

      // Stages the (segment, weir) pairs with a unique index. A pair that appears twice in the
      // file makes the index creation fail, which aborts the import.
      ok = EinDB.SQLAktion(q);
      if (!ok) { AusStatus = EinDB.AusStatus; EinDB.TransaktionAbbrechen(); return false; }

      // Supplies a running number per staging row, rowid on SQLite and ROW_NUMBER() elsewhere, to
      // be added to the current highest id.
      string _uniqID = (m_DBMS == DBMS.SQLite ? "rowid" : "ROW_NUMBER() OVER(PARTITION BY 1)");

      // New ids are MAX(id), or 0 on an empty table, plus that running number. For example, with
      // MAX(id) 40 and staging rows 1, 2 and 3, the ids are 41, 42 and 43. If pair 2 already
      // exists it is skipped by NOT EXISTS, giving 41 and 43.
      q = string.Format(
@"
INSERT INTO {0}kkm_eingangsdaten.t_kanten_querbauwerke{0} 
  ( id, id_kante, id_querbauwerk, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am )
SELECT 
  ( 
    SELECT 
      COALESCE(MAX(id), 0) 
    FROM 
      {0}kkm_eingangsdaten.t_kanten_querbauwerke{0} 
  ) + {1}, 
  id_kante, 
  id_querbauwerk, 
  {2}, 
  {3}, 
  {4} 
FROM 
  t_temp_kanten_querbauwerke tmp 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}kkm_eingangsdaten.t_kanten_querbauwerke{0} q 
              WHERE 
                    tmp.id_kante = q.id_kante 
                AND tmp.id_querbauwerk = q.id_querbauwerk 
             ) ",
  m_DBMS == DBMS.SQLite ? "\"" : "",
  _uniqID, // Postgis sollte ROW_NUMBER() OVER(PARTITION BY 1) fuktionieren
  string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
  string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
  string.Format("'{0:u}'", DateTime.UtcNow));

      // A failure here, such as a duplicate id, rolls back the whole import, including the weirs
      // written above.
      ok = EinDB.SQLAktion(q);
      if (!ok)
      {
        AusStatus = EinDB.AusStatus;
        // TRANSAKTION AKTIV!
        EinDB.TransaktionAbbrechen();
        return false;
      }
      // The transaction is left open for the caller to commit.
      return true;
    }
  }
}
