/*
 * Imports two kinds of master data, water-body gauging stations and rainwater treatment
 * facilities, from a CSV file or an Excel worksheet into tables of the messdaten schema. Each
 * method reads the source into a case-insensitive dictionary of column lists keyed by translated
 * header names. It then executes a prepared command per row and registers each row through the
 * shared m_CmdMessdatenOrte command. Finally it merges the rows of its temp table into the target
 * table: an UPDATE of matching ids when EinUeberschreiben is set, then an INSERT of ids not yet
 * present. On cancel or on a failing step both methods abort the transaction via
 * EinDB.TransaktionAbbrechen and report through AusStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using SYVELIO;

namespace MoRE
{
  public partial class DatenImport : IDisposable
  {

    #region Messdaten

    /// <summary>
    /// Stages gauging-station rows and merges them into messdaten.t_gewaessermessstellen. It
    /// returns false with AusStatus set on a failure, and true on success or when the count is
    /// zero.
    /// </summary>
    private bool ImportMessdatenGewaessermessstellen()
    {
      // With a count of zero the step succeeds at once, without reading the source or touching any
      // table.
      if (m_nMessdatenGewaessermessstellen == 0) { return true; }
      bool fOK;
      // The temp table is emptied only under SQLite, so that rows left over from an earlier run do
      // not enter the UPDATE and INSERT below. A failure here is passed as process-critical and
      // returns before any transaction abort.
      if (m_DBMS == DBMS.SQLite)
      {
        fOK = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_gewaessermessstellen ", FehlerArten.ProzessKritisch);
        if (!fOK)
        {
          AusStatus = EinDB.AusStatus;
          return false;
        }
      }

      // Keys are the translated column headers, and the comparer ignores case, so a header spelled
      // "ID" still finds the "Id" entry. Each list is pre-sized with the expected row count. The
      // same dictionary supplies the column list of the Excel query and is handed to the CSV
      // reader.
      Dictionary<string, List<string>> col = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
      col.Add(EinDol.Ueb(EinKontext, "Id"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Name"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Gewässerkennzahl"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Gewässername"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Ort"), new List<string>(m_nMessdatenGewaessermessstellen));
      // Regierungsbezirk entfällt, mangels Vorkommen
      // Planungsraum entfällt, mangels Vorkommen
      col.Add(EinDol.Ueb(EinKontext, "Bundesland"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Geog Länge"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Geog Breite"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Koordinatensystem"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Mittlerer Wasserstand"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Mittlerer Abfluss"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Herkunft Kennwerte"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Einzugsgebiet"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Betreiber"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Messstellenausrüstung"), new List<string>(m_nMessdatenGewaessermessstellen));
      col.Add(EinDol.Ueb(EinKontext, "Bemerkungen"), new List<string>(m_nMessdatenGewaessermessstellen));

      string strSQL = String.Empty;

      // Both branches fill the same dictionary. The loop below relies on the reader appending one
      // entry per data row to every list.
      if (_istCsvImport)
      {
        fOK = LiesCsvDatei(_importDatei, col);
      }
      else
      {
        // Worksheets are addressed as `Name$` in the OLE DB Excel dialect, with backtick-quoted
        // column names. Rows whose Id cell is empty are filtered out here, so blank lines at the
        // end of a sheet produce no rows.
        strSQL = $@"
SELECT 
  {String.Join(",\n  ", col.Keys.Select(k => "`" + k + "`"))} 
FROM 
  `{EinDol.Ueb(EinKontext, "Gewässermessstellen")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "Id")}` IS NOT NULL ";
        fOK = LiesExcelTabellenblatt(strSQL, col);
      }
      if (!fOK)
      {
        return false;
      }

      int n = 1;
      try
      {
        // The row count comes from the first list. If any list is shorter, an indexed read below
        // throws and ends in the catch block.
        for (int i = 0; i < col.Values.First().Count; i++)
        {
          n++;
          // AusAbbruch is checked before every row. A cancel aborts the whole transaction, so no
          // partial import remains.
          if (AusAbbruch)
          {
            AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
            EinDB.TransaktionAbbrechen();
            return false;
          }
          // The bar advances on every even n, which is every second row (n = 2, 4, 6 for i = 0, 2,
          // 4). DoEvents keeps the form responsive during a long loop.
          if ((EinProgressBar != null) && n % 2 == 0)
          {
            EinProgressBar.Increment(1);
            System.Windows.Forms.Application.DoEvents();
          }
          // Saubere Datentypen etc.
          string Id = col[EinDol.Ueb(EinKontext, "Id")][i];
          string Name = col[EinDol.Ueb(EinKontext, "Name")][i];
          string Gewaesserkennzahl = col[EinDol.Ueb(EinKontext, "Gewässerkennzahl")][i];
          string Gewaessername = col[EinDol.Ueb(EinKontext, "Gewässername")][i];
          string Ort = col[EinDol.Ueb(EinKontext, "Ort")][i];
          // ... Regierungsbezirk entfällt, mangels Vorkommen
          // ... Planungsraum entfällt, mangels Vorkommen
          string Bundesland = col[EinDol.Ueb(EinKontext, "Bundesland")][i];
          string GeogLaenge = col[EinDol.Ueb(EinKontext, "Geog Länge")][i];
          string GeogBreite = col[EinDol.Ueb(EinKontext, "Geog Breite")][i];
          string Koordinatensystem = col[EinDol.Ueb(EinKontext, "Koordinatensystem")][i];
          string MittlererWasserstand = col[EinDol.Ueb(EinKontext, "Mittlerer Wasserstand")][i];
          string MittlererAbfluss = col[EinDol.Ueb(EinKontext, "Mittlerer Abfluss")][i];
          string HerkunftKennwerte = col[EinDol.Ueb(EinKontext, "Herkunft Kennwerte")][i];
          string Einzugsgebiet = col[EinDol.Ueb(EinKontext, "Einzugsgebiet")][i];
          string Betreiber = col[EinDol.Ueb(EinKontext, "Betreiber")][i];
          string Messstellenausruestung = col[EinDol.Ueb(EinKontext, "Messstellenausrüstung")][i];
          string Bemerkungen = col[EinDol.Ueb(EinKontext, "Bemerkungen")][i];

          // Id and Name are passed exactly as read, even when empty, while every other field goes
          // through WertOderDbNull. The typeof(double) calls cover coordinates, mean water level,
          // mean discharge and catchment area, whose parameter names carry unit suffixes such as
          // _m, _m3 and _ha.
          m_CmdMessdatenGewaessermessstellen.Parameters["id"].Value = Id;
          m_CmdMessdatenGewaessermessstellen.Parameters["name"].Value = Name;
          m_CmdMessdatenGewaessermessstellen.Parameters["gewaesserkennzahl"].Value = WertOderDbNull(Gewaesserkennzahl);
          m_CmdMessdatenGewaessermessstellen.Parameters["gewaessername"].Value = WertOderDbNull(Gewaessername);
          m_CmdMessdatenGewaessermessstellen.Parameters["ort"].Value = WertOderDbNull(Ort);
          // ... Regierungsbezirk entfällt, mangels Vorkommen
          // ... Planungsraum entfällt, mangels Vorkommen
          m_CmdMessdatenGewaessermessstellen.Parameters["bundesland"].Value = WertOderDbNull(Bundesland);
          m_CmdMessdatenGewaessermessstellen.Parameters["geog_laenge"].Value = WertOderDbNull(GeogLaenge, typeof(double));
          m_CmdMessdatenGewaessermessstellen.Parameters["geog_breite"].Value = WertOderDbNull(GeogBreite, typeof(double));
          m_CmdMessdatenGewaessermessstellen.Parameters["koordinatensystem"].Value = WertOderDbNull(Koordinatensystem);
          m_CmdMessdatenGewaessermessstellen.Parameters["mittlerer_wasserstand_m"].Value = WertOderDbNull(MittlererWasserstand, typeof(double));
          m_CmdMessdatenGewaessermessstellen.Parameters["mq_m3"].Value = WertOderDbNull(MittlererAbfluss, typeof(double));
          m_CmdMessdatenGewaessermessstellen.Parameters["herkunft_kennwerte"].Value = WertOderDbNull(HerkunftKennwerte);
          m_CmdMessdatenGewaessermessstellen.Parameters["einzugsgebiet_ha"].Value = WertOderDbNull(Einzugsgebiet, typeof(double));
          m_CmdMessdatenGewaessermessstellen.Parameters["betreiber"].Value = WertOderDbNull(Betreiber);
          m_CmdMessdatenGewaessermessstellen.Parameters["messstellenausruestung"].Value = WertOderDbNull(Messstellenausruestung);
          m_CmdMessdatenGewaessermessstellen.Parameters["bemerkungen"].Value = WertOderDbNull(Bemerkungen);

          // One execution per row. A database error throws here and is reported by the catch block
          // with the current line n.
          m_CmdMessdatenGewaessermessstellen.ExecuteNonQuery();
          // ORTE:
          m_CmdMessdatenOrte.Parameters["id"].Value = Id;
          m_CmdMessdatenOrte.Parameters["thematik"].Value = EinDol.Ueb(EinKontext, "Gewässermessstelle");
          m_CmdMessdatenOrte.Parameters["angelegt_durch_anwender"].Value = WertOderDbNull(EinAnwender);
          m_CmdMessdatenOrte.Parameters["angelegt_durch_institut"].Value = WertOderDbNull(EinBereich);
          m_CmdMessdatenOrte.ExecuteNonQuery();
        }
        // ANALYZE refreshes the statistics for the freshly filled temp table before the merge
        // statements join on it.
        fOK = EinDB.SQLAktion("ANALYZE t_temp_datenimport_gewaessermessstellen ");
        if (!fOK)
        {
          AusStatus = EinDB.AusStatus;
          return false;
        }
      }
      catch (Exception ex)
      {
        // The translated template holds {2} for the sheet name, and the appended part adds {0},
        // the line, and {1}, the exception text. For example, n = 5 points to the fourth data row.
        AusStatus = String.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", n, ex.Message, EinDol.Ueb(EinKontext, "Gewässermessstellen"));
        EinDB.TransaktionAbbrechen();
        return false;
      }

      // UPDATE:
      if (EinUeberschreiben)
      {
        // In overwrite mode, each target row whose id matches a staged id gets all its columns
        // replaced, and its creator fields and angelegt_am are reset. Under SQLite,
        // "messdaten.t_…" is quoted as one table name containing a dot; otherwise messdaten is a
        // schema. The Bundesland text is mapped to its key through t_auswahlfelder entries of the
        // translated Bundesland theme. If no entry matches, the LEFT JOIN gives NULL, so the field
        // is cleared and the row is kept. User and institute are embedded as literals through
        // AlsTextFuerSql, or as NULL when empty. The timestamp uses the "u" pattern yyyy-MM-dd
        // HH:mm:ssZ in UTC.
        strSQL = $@"
UPDATE 
  {(m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_gewaessermessstellen{(m_DBMS == DBMS.SQLite ? "\"" : "")}
SET 
  name = t.name, 
  gewaesserkennzahl = t.gewaesserkennzahl,
  gewaessername = t.gewaessername, 
  geog_laenge = t.geog_laenge, 
  geog_breite = t.geog_breite, 
  koordinatensystem = t.koordinatensystem,
  ort = t.ort, 
  bundesland = awf.schluessel, 
  mittlerer_wasserstand_m = t.mittlerer_wasserstand_m, 
  mq_m3 = t.mq_m3,
  herkunft_kennwerte = t.herkunft_kennwerte,
  einzugsgebiet_ha = t.einzugsgebiet_ha,
  betreiber = t.betreiber,
  messstellenausruestung = t.messstellenausruestung,
  bemerkungen = t.bemerkungen,
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = {$"'{DateTime.UtcNow:u}'"}
FROM 
  t_temp_datenimport_gewaessermessstellen t LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : "")} awf 
                                            ON        t.bundesland = awf.wert 
                                                      AND awf.thema = '{EinDol.Ueb(EinKontext, "Bundesland")}' 
WHERE 
  {(m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_gewaessermessstellen{(m_DBMS == DBMS.SQLite ? "\"" : "")}.id = t.id ";
        fOK = EinDB.SQLAktion(strSQL);
        if (!fOK)
        {
          AusStatus = EinDB.AusStatus;
          EinDB.TransaktionAbbrechen();
          return false;
        }
        // Number of rows changed by the UPDATE, kept apart from the insert count set below.
        m_nMessdatenGewaessermessstellenAktualisiert = EinDB.DatensaetzeBetroffen;
      }
      // INSERT:
      strSQL = $@"
INSERT INTO {(m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_gewaessermessstellen{(m_DBMS == DBMS.SQLite ? "\"" : "")} 
  ( id, name, gewaesserkennzahl, gewaessername, geog_laenge, geog_breite, koordinatensystem, ort, 
    bundesland, mittlerer_wasserstand_m, mq_m3, herkunft_kennwerte, 
    einzugsgebiet_ha, betreiber, messstellenausruestung, bemerkungen,
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id, 
  t.name, 
  t.gewaesserkennzahl,
  t.gewaessername, 
  t.geog_laenge, 
  t.geog_breite, 
  t.koordinatensystem,
  t.ort,
  awf.schluessel, 
  t.mittlerer_wasserstand_m, 
  t.mq_m3, 
  t.herkunft_kennwerte, 
  t.einzugsgebiet_ha, 
  t.betreiber, 
  t.messstellenausruestung, 
  t.bemerkungen, 
  {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_gewaessermessstellen t LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : "")} awf
                                            ON        t.bundesland = awf.wert 
                                                      AND awf.thema = '{EinDol.Ueb(EinKontext, "Bundesland")}' 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_gewaessermessstellen{(m_DBMS == DBMS.SQLite ? "\"" : "")}
              WHERE 
                id = t.id 
             ) ";
      // The INSERT runs after the UPDATE and takes only staged ids that are not yet in the target.
      // In overwrite mode each id is therefore either updated or inserted, and without overwrite
      // mode existing stations stay unchanged. Bundesland, creator fields and timestamp are
      // resolved as in the UPDATE.
      fOK = EinDB.SQLAktion(strSQL);
      if (!fOK)
      {
        AusStatus = EinDB.AusStatus;
        EinDB.TransaktionAbbrechen();
        return false;
      }
      // From here on the field holds the number of newly inserted stations instead of the expected
      // row count. For example, 10 staged rows with 4 existing ids in overwrite mode give 4
      // updated and 6 inserted.
      m_nMessdatenGewaessermessstellen = EinDB.DatensaetzeBetroffen;

      return true;
    }

    /// <summary>
    /// Runs the same staging and merge for messdaten.t_regenwasserbehandlungsanlagen. This table
    /// carries a plant id, basin volume, connected sealed area, throttled outflow and type instead
    /// of water name and hydrological values.
    /// </summary>
    private bool ImportMessdatenRegenwasserbehandlungsanlagen()
    {
      // As above, a count of zero skips the import and reports success.
      if (m_nMessdatenRegenwasserbehandlungsanlagen == 0) { return true; }
      bool fOK;
      if (m_DBMS == DBMS.SQLite)
      {
        // Under SQLite this method empties its own temp table, separate from the one used by the
        // station import.
        fOK = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_regenwasserbehandlungsanlagen ", FehlerArten.ProzessKritisch);
        if (!fOK)
        {
          AusStatus = EinDB.AusStatus;
          return false;
        }
      }

      // The keys differ from the station import by Id Kläranlage, Beckenvolumen, angeschlossene
      // versiegelte Fläche, Drosselabfluss and Typ, and lack Gewässername and the hydrological
      // columns.
      Dictionary<string, List<string>> col = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
      col.Add(EinDol.Ueb(EinKontext, "Id"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "Name"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "Gewässerkennzahl"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "Id Kläranlage"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "Ort"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      // Regierungsbezirk entfällt, mangels Vorkommen
      // Planungsraum entfällt, mangels Vorkommen
      col.Add(EinDol.Ueb(EinKontext, "Bundesland"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "Geog Länge"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "Geog Breite"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "Koordinatensystem"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "Beckenvolumen"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "angeschlossene versiegelte Fläche"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "Drosselabfluss"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "Typ"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "Betreiber"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "Messstellenausrüstung"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));
      col.Add(EinDol.Ueb(EinKontext, "Bemerkungen"), new List<string>(m_nMessdatenRegenwasserbehandlungsanlagen));

      string strSQL = String.Empty;

      if (_istCsvImport)
      {
        fOK = LiesCsvDatei(_importDatei, col);
      }
      else
      {
        // Reads the worksheet named by the translated "Regenwasserbehandlungsanlagen", again
        // skipping rows with an empty Id.
        strSQL = $@"
SELECT 
  {String.Join(",\n  ", col.Keys.Select(k => "`" + k + "`"))} 
FROM 
  `{EinDol.Ueb(EinKontext, "Regenwasserbehandlungsanlagen")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "Id")}` IS NOT NULL ";
        fOK = LiesExcelTabellenblatt(strSQL, col);
      }
      if (!fOK)
      {
        return false;
      }

      // Same line counting as above: list index i is reported as line i + 2.
      int n = 1;
      try
      {
        for (int i = 0; i < col.Values.First().Count; i++)
        {
          n++;
          // A cancel checked per row aborts the transaction, so no rows of this import remain.
          if (AusAbbruch)
          {
            AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
            EinDB.TransaktionAbbrechen();
            return false;
          }
          if ((EinProgressBar != null) && n % 2 == 0)
          {
            EinProgressBar.Increment(1);
            System.Windows.Forms.Application.DoEvents();
          }
          // Saubere Datentypen etc.
          string Id = col[EinDol.Ueb(EinKontext, "Id")][i];
          string Name = col[EinDol.Ueb(EinKontext, "Name")][i];
          string Gewaesserkennzahl = col[EinDol.Ueb(EinKontext, "Gewässerkennzahl")][i];
          // IdKlaeranlage stays text and goes through WertOderDbNull without a type, so an empty
          // cell is stored as NULL.
          string IdKlaeranlage = col[EinDol.Ueb(EinKontext, "Id Kläranlage")][i];
          string Ort = col[EinDol.Ueb(EinKontext, "Ort")][i];
          // ... Regierungsbezirk entfällt, mangels Vorkommen
          // ... Planungsraum entfällt, mangels Vorkommen
          string Bundesland = col[EinDol.Ueb(EinKontext, "Bundesland")][i];
          string GeogLaenge = col[EinDol.Ueb(EinKontext, "Geog Länge")][i];
          string GeogBreite = col[EinDol.Ueb(EinKontext, "Geog Breite")][i];
          string Koordinatensystem = col[EinDol.Ueb(EinKontext, "Koordinatensystem")][i];
          string Beckenvolumen = col[EinDol.Ueb(EinKontext, "Beckenvolumen")][i];
          string AngeschlosseneVersiegelteFlaeche = col[EinDol.Ueb(EinKontext, "angeschlossene versiegelte Fläche")][i];
          string Drosselabfluss = col[EinDol.Ueb(EinKontext, "Drosselabfluss")][i];
          string Typ = col[EinDol.Ueb(EinKontext, "Typ")][i];
          string Betreiber = col[EinDol.Ueb(EinKontext, "Betreiber")][i];
          string Messstellenausruestung = col[EinDol.Ueb(EinKontext, "Messstellenausrüstung")][i];
          string Bemerkungen = col[EinDol.Ueb(EinKontext, "Bemerkungen")][i];

          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["id"].Value = Id;
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["name"].Value = Name;
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["gewaesserkennzahl"].Value = WertOderDbNull(Gewaesserkennzahl);
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["id_klaeranlage"].Value = WertOderDbNull(IdKlaeranlage);
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["ort"].Value = WertOderDbNull(Ort);
          // ... Regierungsbezirk entfällt, mangels Vorkommen
          // ... Planungsraum entfällt, mangels Vorkommen
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["bundesland"].Value = WertOderDbNull(Bundesland);
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["geog_laenge"].Value = WertOderDbNull(GeogLaenge, typeof(double));
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["geog_breite"].Value = WertOderDbNull(GeogBreite, typeof(double));
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["koordinatensystem"].Value = WertOderDbNull(Koordinatensystem);
          // Volume, sealed area and throttled outflow are converted as doubles without any
          // scaling, so the source values must already be in the units named by the suffixes _m3,
          // _ha and _ls.
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["beckenvolumen_m3"].Value = WertOderDbNull(Beckenvolumen, typeof(double));
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["angeschlossene_versiegelte_flaeche_ha"].Value = WertOderDbNull(AngeschlosseneVersiegelteFlaeche, typeof(double));
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["drosselabfluss_ls"].Value = WertOderDbNull(Drosselabfluss, typeof(double));
          // Typ is stored as entered text. Bundesland, in contrast, is mapped to a key by the
          // merge statements.
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["typ"].Value = WertOderDbNull(Typ);
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["betreiber"].Value = WertOderDbNull(Betreiber);
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["messstellenausruestung"].Value = WertOderDbNull(Messstellenausruestung);
          m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters["bemerkungen"].Value = WertOderDbNull(Bemerkungen);

          m_CmdMessdatenRegenwasserbehandlungsanlagen.ExecuteNonQuery();
          // ORTE:
          m_CmdMessdatenOrte.Parameters["id"].Value = Id;
          m_CmdMessdatenOrte.Parameters["thematik"].Value = EinDol.Ueb(EinKontext, "Regenwasserbehandlungsanlage");
          m_CmdMessdatenOrte.Parameters["angelegt_durch_anwender"].Value = WertOderDbNull(EinAnwender);
          m_CmdMessdatenOrte.Parameters["angelegt_durch_institut"].Value = WertOderDbNull(EinBereich);
          m_CmdMessdatenOrte.ExecuteNonQuery();
        }
        // Refreshes statistics for the filled temp table before the joins below.
        fOK = EinDB.SQLAktion("ANALYZE t_temp_datenimport_regenwasserbehandlungsanlagen ");
        if (!fOK)
        {
          AusStatus = EinDB.AusStatus;
          return false;
        }
      }
      catch (Exception ex)
      {
        AusStatus = String.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", n, ex.Message, EinDol.Ueb(EinKontext, "Regenwasserbehandlungsanlagen"));
        EinDB.TransaktionAbbrechen();
        return false;
      }

      // UPDATE:
      if (EinUeberschreiben)
      {
        // Overwrite mode follows the same rules as the station UPDATE: matching ids are replaced,
        // and Bundesland is mapped through t_auswahlfelder, becoming NULL when no entry matches.
        // The creator fields and the UTC timestamp are reset, and SQLite gets the dotted table
        // name quoted as a whole.
        strSQL = $@"
UPDATE 
  {(m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_regenwasserbehandlungsanlagen{(m_DBMS == DBMS.SQLite ? "\"" : "")}
SET 
  name = t.name, 
  gewaesserkennzahl = t.gewaesserkennzahl, 
  id_klaeranlage = t.id_klaeranlage, 
  geog_laenge = t.geog_laenge, 
  geog_breite = t.geog_breite, 
  koordinatensystem = t.koordinatensystem,
  ort = t.ort, 
  bundesland = awf.schluessel, 
  typ = t.typ, 
  beckenvolumen_m3 = t.beckenvolumen_m3,
  angeschlossene_versiegelte_flaeche_ha = t.angeschlossene_versiegelte_flaeche_ha,
  drosselabfluss_ls = t.drosselabfluss_ls,
  betreiber = t.betreiber,
  messstellenausruestung = t.messstellenausruestung,
  bemerkungen = t.bemerkungen,
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = {$"'{DateTime.UtcNow:u}'"}
FROM 
  t_temp_datenimport_regenwasserbehandlungsanlagen t LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : "")} awf 
                                                     ON        t.bundesland = awf.wert 
                                                               AND awf.thema = '{EinDol.Ueb(EinKontext, "Bundesland")}' 
WHERE 
  {(m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_regenwasserbehandlungsanlagen{(m_DBMS == DBMS.SQLite ? "\"" : "")}.id = t.id ";
        fOK = EinDB.SQLAktion(strSQL);
        if (!fOK)
        {
          AusStatus = EinDB.AusStatus;
          EinDB.TransaktionAbbrechen();
          return false;
        }
        // Number of facility rows changed by the UPDATE.
        m_nMessdatenRegenwasserbehandlungsanlagenAktualisiert = EinDB.DatensaetzeBetroffen;
      }
      // INSERT:
      strSQL = $@"
INSERT INTO {(m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_regenwasserbehandlungsanlagen{(m_DBMS == DBMS.SQLite ? "\"" : "")} 
  ( id, name, gewaesserkennzahl, id_klaeranlage, geog_laenge, geog_breite, koordinatensystem, ort, bundesland, 
    typ, beckenvolumen_m3, angeschlossene_versiegelte_flaeche_ha, 
    drosselabfluss_ls, betreiber, messstellenausruestung, bemerkungen,
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id, 
  t.name, 
  t.gewaesserkennzahl,
  t.id_klaeranlage,
  t.geog_laenge, 
  t.geog_breite, 
  t.koordinatensystem,
  t.ort,
  awf.schluessel, 
  t.typ, 
  t.beckenvolumen_m3, 
  t.angeschlossene_versiegelte_flaeche_ha, 
  t.drosselabfluss_ls, 
  t.betreiber, 
  t.messstellenausruestung, 
  t.bemerkungen, 
  {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_regenwasserbehandlungsanlagen t LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : "")} awf
                                                     ON        t.bundesland = awf.wert 
                                                               AND awf.thema = '{EinDol.Ueb(EinKontext, "Bundesland")}' 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(m_DBMS == DBMS.SQLite ? "\"" : "")}messdaten.t_regenwasserbehandlungsanlagen{(m_DBMS == DBMS.SQLite ? "\"" : "")}
              WHERE 
                id = t.id 
             ) ";
      // Inserts only staged ids that are missing from the target, so ids just updated are not
      // inserted a second time.
      fOK = EinDB.SQLAktion(strSQL);
      if (!fOK)
      {
        AusStatus = EinDB.AusStatus;
        EinDB.TransaktionAbbrechen();
        return false;
      }
      // The count field now holds the number of inserted facilities instead of the expected row
      // count.
      m_nMessdatenRegenwasserbehandlungsanlagen = EinDB.DatensaetzeBetroffen;
      return true;
    }
    #endregion
  }
}
