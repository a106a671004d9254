/*
 * Helper methods of the data import read the input rows of one variable kind from either a CSV
 * file or an Excel sheet queried through EinDBExcel, map them to variable IDs from the metadata
 * tables and write each row into t_temp_datenimport through the command m_CmdTemp.
 * TabelleTempDatenimportFuellen drives this path: it picks sheet name and columns, loads the ID
 * map with VariablenIdLesen, fills a column-to-values dictionary with LiesCsvDatei or
 * LiesExcelTabellenblatt, resolves or creates input-data records, checks time values with
 * IstGueltigerZeitpunkt and inserts row by row. Each database object exposes one shared Reader,
 * which is why most helpers close it after their read loop and GibVorhandeneQuellen closes a
 * still-open one first. On failure the methods set AusStatus, and on abort or row errors several
 * of them also call EinDB.TransaktionAbbrechen.
 */
namespace MoRE
{
  using System;
  using System.Collections.Generic;
  using System.Data.Common;
  using System.IO;
  using System.Linq;
  using System.Text.RegularExpressions;
  using System.Windows.Forms;
  using SYVELIO;
  using Microsoft.VisualBasic.FileIO;

  /// <summary>
  /// Klasse zum Import der Metadaten-Eingabe- und Eingangsdatensätze
  /// </summary>
  public partial class DatenImport : IDisposable
  {
    #region Private Methoden
    /// <summary>
    /// Hilfsfunktion zur Bestimmung der Zahl der Datensätze in der Excel-Datei
    /// </summary>
    /// <param name="sql">Sql-Anweisung</param>
    /// <returns>Zahl der Datensätze</returns>
    private int GibAnzahlDatensaetzeInTabellenblatt(string sql)
    {
      // The statement is expected to return the count in the first column of its first row; a
      // failed query shows EinDBExcel.AusStatus in a message box and reports 0.
      if (!this.EinDBExcel.SQLAbfrage(sql))
      {
        MeldungsFenster.Zeigen(this.EinDBExcel.AusStatus);
        return 0;
      }

      // No row gives 0; otherwise the first column is converted through its string form, so a
      // non-integer value makes Int32.Parse throw to the caller.
      int anzahl;
      if (this.EinDBExcel.Reader.Read())
        anzahl = Int32.Parse(this.EinDBExcel.Reader[0].ToString());
      else
        anzahl = 0;
      
      // Closing the shared reader frees EinDBExcel for the next query.
      this.EinDBExcel.Reader.Close();

      return anzahl;
    }

    /// <summary>
    /// Hilfsfunktion zur Bestimmung der Zahl der Datensätze in der Datei
    /// </summary>
    /// <param name="csvDatei">Pfad der CSV-Datei</param>
    /// <param name="inklusiveKopfzeile">Gibt ob die Kopfzeile inkludiert ist</param>
    /// <returns>Anzahl der datensätze</returns>
    private int GibAnzahlDatensaetzeInCsv(string csvDatei, bool inklusiveKopfzeile = false)
    {
      // haben wir überhaupt einen Dateinamen übergeben bekommen?
      if (string.IsNullOrEmpty(csvDatei))
      {
        // Both argument checks throw ArgumentException naming the parameter, whereas read errors
        // further down are shown in a message box and return -1.
        throw new ArgumentException(this.EinDol.Ueb("UDV", "Dateiname darf nicht leer sein"), nameof(csvDatei));
      }

      // existiert die Datei?
      if (!File.Exists(csvDatei))
      {
        throw new ArgumentException(this.EinDol.Ueb("UDV", "Datei existiert nicht"), nameof(csvDatei));
      }

      using (TextFieldParser csvReader = new TextFieldParser(csvDatei))
      {
        csvReader.SetDelimiters(new[] { CsvTrenner });
        // Example: a header plus three data lines starts at -1 and is incremented four times,
        // giving 3; with inklusiveKopfzeile the start is 0 and the result 4. An empty file returns
        // -1 when the header is not counted.
        int count = inklusiveKopfzeile ? 0 : -1; // die Kopfzeile entspricht keinem Datensatz

        // lese alle Datensätze und zähle sie mit
        while (!csvReader.EndOfData)
        {
          count++;
          try
          {
            // ReadLine returns the next physical line without splitting fields, so a quoted field
            // that spans lines is counted once per physical line.
            csvReader.ReadLine();
          }
          catch (MalformedLineException error)
          {
            MeldungsFenster.Zeigen(
              this.EinDol.Ueb("UDV", $"Fehler beim Lesen der Importdatei in Zeile {error.LineNumber}: {error.Message}"));
            // -1 is the error result; the message carries the line number reported by the parser.
            return -1;
          }
          catch (Exception error)
          {
            MeldungsFenster.Zeigen(
              this.EinDol.Ueb("UDV", $"Fehler beim Lesen der Importdatei: {error.Message}"));
            return -1;
          }
        }
        return count;
      }
    }

    /// <summary>
    /// Fills werteZuFeldern from a CSV file: the first row names the columns, and each later row
    /// appends its fields by position to the list whose key the header gives at that position. The
    /// dictionary must already hold one list per expected column; its key count sets how many
    /// fields of a row are taken, extra fields to the right are ignored. Returns false with
    /// AusStatus set on abort or any read error.
    /// </summary>
    private bool LiesCsvDatei(string dateiname,  Dictionary<string, List<string>> werteZuFeldern)
    {
      using (TextFieldParser csvReader = new TextFieldParser(dateiname))
      {
        csvReader.SetDelimiters(new[] { CsvTrenner });

        long anzahlGelesen = 0;
        var anzahlFelder = werteZuFeldern.Count;
        // The dictionary must not be empty, else First throws before reading begins. The Capacity
        // of the first list is the expected row count the caller set; it only decides how often
        // the UI message loop runs.
        var anzahlRaster = werteZuFeldern.Values.First().Capacity;

        var headerNamen = new string[anzahlFelder];

        // lese alle Datensätze und zähle sie mit
        while (!csvReader.EndOfData)
        {
          // The counter includes the header, so the first data row is 2 and error messages refer
          // to file rows.
          anzahlGelesen++;

          // The abort flag is checked before each row; aborting also cancels the transaction on
          // EinDB.
          if (this.AusAbbruch)
          {
            this.AusStatus = this.EinDol.Ueb(this.EinKontext, "Import durch Anwender abgebrochen!");
            this.EinDB.TransaktionAbbrechen();
            return false;
          }

          // The progress bar moves one step every second row. With more than 10000 expected rows
          // DoEvents runs only on every 20th row (20, 40, ...), otherwise on every step, so the
          // window keeps handling input without a large import spending most of its time in the
          // message loop.
          if (this.EinProgressBar != null && anzahlGelesen % 2 == 0)
          {
            this.EinProgressBar.Increment(1);

            if (anzahlRaster > 10000)
            {
              if (anzahlGelesen % 20 == 0) Application.DoEvents();
            }
            else
            {
              Application.DoEvents();
            }
          }

          try
          {
            var aktuelleZeile = csvReader.ReadFields();
            // The first row is kept as the column order; a header with more columns than the
            // dictionary has keys makes CopyTo throw, which the generic catch reports for row 1.
            if (anzahlGelesen == 1)
            {
              // wir haben die Kopfzeile gelesen
              aktuelleZeile.CopyTo(headerNamen, 0);
              continue;
            }

            // A header name that is not a key throws KeyNotFoundException, and a row with fewer
            // fields than anzahlFelder throws IndexOutOfRangeException; both end in the generic
            // catch with the row number.
            for (var feld = 0; feld < anzahlFelder; feld++)
            {
              // Wert in den eingelesenen Werten hinzufügen
              werteZuFeldern[headerNamen[feld]].Add(aktuelleZeile[feld]);
            }
          }
          catch (MalformedLineException)
          {
            var fehler = this.EinDol.Ueb(this.EinKontext, "Fehler beim csv-Import bei Datensatz:");
            // ErrorLine holds the raw text of the line the parser could not split, appended on its
            // own line.
            fehler += Environment.NewLine + csvReader.ErrorLine;
            this.AusStatus = fehler;
            return false;
          }
          catch (Exception error)
          {
            var fehler = this.EinDol.Ueb(this.EinKontext, $"Fehler beim csv-Import in Zeile {anzahlGelesen}: {error.Message}");
            this.AusStatus = fehler;
            return false;
          }
        }

        return true;
      }
    }

    /// <summary>
    /// Hilfsfunktion zum lesen eines "Tabellenblatts" der *.xls-Datei
    /// </summary>
    /// <param name="sql">Sql-Anweisung zum lesen des Tabellenblatts</param>
    /// <param name="werteZuFeldern">Dictionary der Felder und ihrer Werte</param>
    /// <returns>true, wenn das Einlesen erfolgreich war</returns>
    private bool LiesExcelTabellenblatt(string sql, Dictionary<string, List<string>> werteZuFeldern)
    {
      // lies die Daten aus der Exceltabelle
      if (!this.EinDBExcel.SQLAbfrage(sql))
      {
        // The query failed, so no reader is open and only the status is copied.
        this.AusStatus = this.EinDBExcel.AusStatus;
        return false;
      }

      try
      {
        // Leseschleife für die Datensätze des Tabellenblatts
        long count = 1;
        // count starts at 1 for the sheet's header row, so after the increment it equals the sheet
        // row of the current record; anzahlRaster plays the same role as in LiesCsvDatei.
        int anzahlFelder = werteZuFeldern.Count;
        int anzahlRaster = werteZuFeldern.Values.First().Capacity;
        // The sheet must have exactly as many columns as the dictionary has keys.
        if (anzahlFelder != this.EinDBExcel.Reader.FieldCount)
        {
          // The sheet name is cut out of the statement for the message, e.g. "FROM `Blatt$` WHERE"
          // yields "Blatt"; without a match the name is empty.
          var table = Regex.Match(sql, @"FROM\s*`(.+?)\$?`\s*WHERE", RegexOptions.IgnoreCase).Groups[1].Value;
          throw new Exception(this.EinDol.Ueb(this.EinKontext, $"Anzahl der Spalten des Tabellenblatts {table} sollte {anzahlFelder} sein!"));
        }

        while (this.EinDBExcel.Reader.Read())
        {
          count++;
          if (this.EinProgressBar != null && count % 2 == 0)
          {
            this.EinProgressBar.Increment(1);

            if (anzahlRaster > 10000)
            {
              if (count % 20 == 0) Application.DoEvents();
            }
            else
            {
              Application.DoEvents();
            }
          }

          // Here the abort flag is checked for every cell, not only once per row.
          for (int i = 0; i < anzahlFelder; i++)
          {
            // manche Anwender überschreiben die interne Tabellenblattüberschrift
            // wir müssen uns also den Namen aus der Tabelle holen
            if (this.AusAbbruch)
            {
              this.AusStatus = this.EinDol.Ueb(this.EinKontext, "Import durch Anwender abgebrochen!");
              this.EinDB.TransaktionAbbrechen();
              return false;
            }

            // The reader's column name at position i must equal a dictionary key, otherwise the
            // lookup below throws KeyNotFoundException and the catch reports it. Empty cells come
            // back as DBNull, whose ToString is an empty string, so they are stored as "".
            string feldname = this.EinDBExcel.Reader.GetName(i); // Spaltenname, Achtung: die Reihenfolge der Spalten ist immer gleich,
            // der Name der Spalte jedoch könnte auch geändert sein

            // ggf. existiert dieses Feld nicht
            werteZuFeldern[feldname].Add(this.EinDBExcel.Reader[feldname].ToString().Trim());
          }
        }
        return true;
      }
      catch (Exception fehler)
      {
        // The message goes into both status fields so callers of either object see it.
        this.AusStatus = this.EinDBExcel.AusStatus = fehler.Message;
        return false;
      }
      finally
      {
        // The finally block closes the reader on every path after a successful query, including
        // the abort return and the column-count exception.
        this.EinDBExcel.Reader.Close();
      }
    }

    /// <summary>
    /// Hilfsfunktion zur Bestimmung einer SQL-Anweisung aus Tabelle ETC.T_SQL
    /// </summary>
    /// <param name="ParaName">Name der Parameter</param>
    /// <param name="ParSQL">Sql-Anweisung</param>
    /// <returns>true, wenn erfolgreich</returns>
    private bool GibParSQL(string ParaName, ref string ParSQL)
    {
      // Single quotes are doubled so the name fits inside the SQL string literal; a null name
      // becomes an empty string in the interpolation and matches Name = ''.
      string name = ParaName?.Replace("'", "''");
      var sql = $"SELECT `SQL` FROM T_SQL WHERE Name = '{name}'";
      if (this.m_DBMS == DBMS.SQLite)
      {
        // For SQLite the column SQL_SQLite is aliased as SQL, so the read below uses the same
        // column name for both database systems.
        sql = $"SELECT `SQL_SQLite` as `SQL` FROM T_SQL WHERE Name = '{name}'";
      }

      // A failed query returns false without setting AusStatus here.
      if (!this.EinDBPara.SQLAbfrage(sql))
        return false;
      if (this.EinDBPara.Reader.Read())
      {
        // ParSQL is only written on success; on false it keeps the value the caller passed in.
        ParSQL = this.EinDBPara.Reader["SQL"].ToString().Trim();
        this.EinDBPara.Reader.Close();
        return true;
      }
      
      // No matching row: the status names the missing entry.
      this.AusStatus = string.Format(this.EinDol.Ueb(this.EinKontext, "kann Name '{0}' nicht in T_SQL finden!"), ParaName);
      return false;
    }
    
    /// <summary>
    /// Hilffunktion zum Lesen der Variablen IDs der angegebenen Variablenart.
    /// </summary>
    /// <param name="Art">Art der Variablen.</param>
    /// <param name="MapMetaDaten">Map aus Variablenname bzw Variablename/Variantennummer und Variablen-ID.</param>
    /// <returns>true wenn erfolgreich</returns>
    private bool VariablenIdLesen(VariablenArt Art, Dictionary<string, int> MapMetaDaten)
    {
      // && binds tighter than ||, so each line is one kind-with-zero-count pair; both
      // model-constant kinds use m_nModellkonstanten. A kind with nothing to import returns false
      // without querying.
      if (Art == VariablenArt.Modellkonstante && this.m_nModellkonstanten == 0
          || Art == VariablenArt.ModellkonstanteGewaessermodul && this.m_nModellkonstanten == 0
          || Art == VariablenArt.Raumbezogen && this.m_nRaumbezogen == 0
          || Art == VariablenArt.RaumZeitbezogen && this.m_nRaumZeitbezogen == 0
          || Art == VariablenArt.Punktbezogen && this.m_nPunktbezogen == 0
          || Art == VariablenArt.PunktZeitbezogen && this.m_nPunktZeitbezogen == 0
          || Art == VariablenArt.Kantenbezogen && this.m_nKantenbezogen == 0
          || Art == VariablenArt.KantenZeitbezogen && this.m_nKantenZeitbezogen == 0
          || Art == VariablenArt.Knotenbezogen && this.m_nKnotenbezogen == 0
          || Art == VariablenArt.KnotenZeitbezogen && this.m_nKnotenZeitbezogen == 0)
        return false;

      // Template for an extra filter: {0} is the time table, {1} the column prefix; it keeps only
      // variables that have an entry with category '1' in that table.
      string SQLTdVariablenArt = @"
AND EXISTS ( 
              SELECT 
                1 
              FROM 
                {0} rz 
              WHERE 
                    rz.{1}kategorie = '1'
                AND vg.id = rz.id_var 
             ) ";
      switch (Art)
      {
        // Area and point kinds use the column dalvivan_kategorie in metadaten tables, edge and
        // node kinds use kategorie in kkm_metadaten tables. For SQLite the whole schema.table text
        // is wrapped in double quotes and read as one identifier.
        case VariablenArt.RaumZeitbezogen:
          SQLTdVariablenArt = string.Format(
            SQLTdVariablenArt, 
            $"{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_flaeche_zeit{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}", 
            "dalvivan_");
          break;
        case VariablenArt.PunktZeitbezogen:
          SQLTdVariablenArt = string.Format(
            SQLTdVariablenArt,
            $"{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_punkt_zeit{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}", 
            "dalvivan_");
          break;
        case VariablenArt.KantenZeitbezogen:
          SQLTdVariablenArt = string.Format(
            SQLTdVariablenArt,
            $"{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}kkm_metadaten.t_variablen_kante_zeit{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}", 
            string.Empty);
          break;
        case VariablenArt.KnotenZeitbezogen:
          SQLTdVariablenArt = string.Format(
            SQLTdVariablenArt,
            $"{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}kkm_metadaten.t_variablen_knoten_zeit{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}", 
            string.Empty);
          break;
        default:
          // Kinds without time reference get no extra filter.
          SQLTdVariablenArt = string.Empty;
          break;
      }

      // The first part gives each base variable the key "name/1", the second part "name/nummer"
      // for each variant, both pointing at the same variable ID; e.g. variable N with variants 2
      // and 3 yields N/1, N/2 and N/3. _istImportFuerKKM switches both tables to the kkm_ schema.
      // The kind is compared as its numeric enum value, and the filter applies to both parts.
      string sql = 
$@"
SELECT 
  vg.id, 
  vg.name || '/1' AS name 
FROM 
  {(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}{(this._istImportFuerKKM ? "kkm_" : string.Empty)}metadaten.t_variablen_gesamt{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} vg 
WHERE 
  vg.art = '{System.Convert.ToInt16(Art)}' 
  {SQLTdVariablenArt}

UNION ALL 

SELECT 
  mv.id_var, 
  vg.name || '/' || mv.nummer 
FROM 
  {(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}{(this._istImportFuerKKM ? "kkm_" : string.Empty)}metadaten.t_variablen_varianten{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} mv JOIN {(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}{(this._istImportFuerKKM ? "kkm_" : string.Empty)}metadaten.t_variablen_gesamt{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} vg 
  ON mv.id_var = vg.id 
WHERE 
  art = '{System.Convert.ToInt16(Art)}' 
  {SQLTdVariablenArt} ";

      if (!this.EinDB.SQLAbfrage(sql))
      {
        this.AusStatus = this.EinDB.AusStatus;
        return false;
      }

      while (this.EinDB.Reader.Read())
      {
        int id = System.Convert.ToInt32(this.EinDB.Reader[0]);
        string VarName = this.EinDB.Reader[1].ToString().Trim();
        // Names are trimmed so the keys match anName + "/" + anVariante in
        // TabelleTempDatenimportFuellen; a repeated key keeps the ID of its last row.
        MapMetaDaten[VarName] = id;
      }
      this.EinDB.Reader.Close();

      return true;
    }

    /// <summary>
    /// Hilfsfunktion zum Einlesen der Excel-Daten einer Datenart in die Tabelle t_temp_datenimport.
    /// </summary>
    /// <param name="VarArt">Variablenart VarArt</param>
    /// <param name="abbruch">true, an den Aufrufer wenn kein Import nötig war</param>
    /// <returns>true wenn erfolgreich</returns>
    private bool TabelleTempDatenimportFuellen(VariablenArt VarArt, out bool abbruch)
    {
      string TabName = string.Empty;
      // Default ID column header, used for the area kinds; point, edge and node kinds replace it
      // below.
      string FlaechenIdName = this.EinDol.Ueb(this.EinKontext, "FlächenId");
      string TabBeschreibung = string.Empty;
      int maxAnzahl = 0;
      int maxSpalten = 0;

      // abbruch only becomes true for a kind whose expected count is zero.
      abbruch = false;

      switch (VarArt)
      {
        // Modellkonstanten
        case VariablenArt.Modellkonstante:
        case VariablenArt.ModellkonstanteGewaessermodul:
          // Nothing to import is not an error: abbruch tells the caller and the method returns
          // true.
          if (this.m_nModellkonstanten == 0)
          {
            abbruch = true;
            return true;
          }
          // The "$" suffix addresses a worksheet as a table in the Excel query; messages show
          // TabName with the "$" removed.
          TabName = string.Format("{0}$", this.EinDol.Ueb(this.EinKontext, "Modellkonstanten"));
          TabBeschreibung = "Modellkonstanten";
          maxAnzahl = this.m_nModellkonstanten;
          // maxSpalten: five common columns, plus one ID column for spatial kinds, plus ID and
          // time columns for time-based kinds; it is only the dictionary's initial capacity.
          maxSpalten = 5;
          break;

        // Analysegebiets-Ist-Situation
        case VariablenArt.Raumbezogen:
          if (this.m_nRaumbezogen == 0)
          {
            abbruch = true;
            return true;
          }
          TabName = string.Format("{0}$", this.EinDol.Ueb(this.EinKontext, "Analysegebiets-Variablen"));
          TabBeschreibung = "Analysegebiets-Variablen";
          maxAnzahl = this.m_nRaumbezogen;
          maxSpalten = 6;
          break;

        // Analysegebiets-Ist-Situation mit Zeitbezug
        case VariablenArt.RaumZeitbezogen:
          if (this.m_nRaumZeitbezogen == 0)
          {
            abbruch = true;
            return true;
          }
          TabName = string.Format("{0}$", this.EinDol.Ueb(this.EinKontext, "zeitbezogene AU-Variablen"));
          TabBeschreibung = "zeitbezogenen Analysegebiets-Variablen";
          maxAnzahl = this.m_nRaumZeitbezogen;
          maxSpalten = 7;
          break;

        // Punktquellen-Ist-Situation
        case VariablenArt.Punktbezogen:
          if (this.m_nPunktbezogen == 0)
          {
            abbruch = true;
            return true;
          }
          TabName = string.Format("{0}$", this.EinDol.Ueb(this.EinKontext, "Punktquellen-Variablen"));
          FlaechenIdName = this.EinDol.Ueb(this.EinKontext, "ID Punktquelle");
          TabBeschreibung = "Punktquellen-Variablen";
          maxAnzahl = this.m_nPunktbezogen;
          maxSpalten = 6;
          break;

        // Punktquellen-Ist-Situation mit Zeitbezug
        case VariablenArt.PunktZeitbezogen:
          if (this.m_nPunktZeitbezogen == 0)
          {
            abbruch = true;
            return true;
          }
          TabName = string.Format("{0}$", this.EinDol.Ueb(this.EinKontext, "zeitbezogene PS-Variablen"));
          FlaechenIdName = this.EinDol.Ueb(this.EinKontext, "ID Punktquelle");
          TabBeschreibung = "punkt- und zeitbezogenen Variablen";
          maxAnzahl = this.m_nPunktZeitbezogen;
          maxSpalten = 7;
          break;

        // Gewässer-Ist-Situation
        case VariablenArt.Kantenbezogen:
          if (this.m_nKantenbezogen == 0)
          {
            abbruch = true;
            return true;
          }
          TabName = string.Format("{0}$", this.EinDol.Ueb(this.EinKontext, "Gewässersegment-Variablen"));
          FlaechenIdName = this.EinDol.Ueb(this.EinKontext, "ID Gewässersegment");
          TabBeschreibung = "Gewässersegment-Variablen";
          maxAnzahl = this.m_nKantenbezogen;
          maxSpalten = 6;
          break;

        // Gewässer-Ist-Situation mit Zeitbezug
        case VariablenArt.KantenZeitbezogen:
          if (this.m_nKantenZeitbezogen == 0)
          {
            abbruch = true;
            return true;
          }
          TabName = string.Format("{0}$", this.EinDol.Ueb(this.EinKontext, "zeitbezogene GS-Variablen"));
          FlaechenIdName = this.EinDol.Ueb(this.EinKontext, "ID Gewässersegment");
          TabBeschreibung = "zeitbezogenen Gewässersegment-Variablen";
          maxAnzahl = this.m_nKantenZeitbezogen;
          maxSpalten = 7;
          break;

        // Gewässerknoten-Ist-Situation
        case VariablenArt.Knotenbezogen:
          if (this.m_nKnotenbezogen == 0)
          {
            abbruch = true;
            return true;
          }
          TabName = string.Format("{0}$", this.EinDol.Ueb(this.EinKontext, "Gewässerknoten-Variablen"));
          FlaechenIdName = this.EinDol.Ueb(this.EinKontext, "ID Knoten");
          TabBeschreibung = "Gewässerknoten-Variablen";
          maxAnzahl = this.m_nKnotenbezogen;
          maxSpalten = 6;
          break;

        // Gewässerknoten-Ist-Situation mit Zeitbezug
        case VariablenArt.KnotenZeitbezogen:
          if (this.m_nKnotenZeitbezogen == 0)
          {
            abbruch = true;
            return true;
          }
          TabName = string.Format("{0}$", this.EinDol.Ueb(this.EinKontext, "zeitbezogene GK-Variablen"));
          FlaechenIdName = this.EinDol.Ueb(this.EinKontext, "ID Knoten");
          TabBeschreibung = "zeitbezogenen Gewässerknoten-Variablen";
          maxAnzahl = this.m_nKnotenZeitbezogen;
          maxSpalten = 7;
          break;
      }

      // lies die Variablen IDs der entsprechenden Gruppe
      Dictionary<string, int> MapMetaDaten = new Dictionary<string, int>();
      // Keys "name/variant" to variable IDs for this kind, looked up for each row below.
      bool ok = VariablenIdLesen(VarArt, MapMetaDaten);

      string sql;

      // Only under SQLite is t_temp_datenimport emptied before filling; a failed delete ends the
      // method with false.
      if (this.m_DBMS == DBMS.SQLite)
      {
        // leere t_temp_datenimport
        sql = $"DELETE FROM t_temp_datenimport";
        ok = this.EinDB.SQLAktion(sql, FehlerArten.Warnung);
        if (!ok)
          return false;
      }

      // die einzulesenden Felder
      Dictionary<string, List<string>> WerteZuFeldern = new Dictionary<string, List<string>>(maxSpalten);
      // Keys are built with the same EinDol.Ueb calls that the row loop uses for lookup, so both
      // sides always agree. The key count is the exact column count LiesExcelTabellenblatt
      // demands, and maxAnzahl becomes each list's Capacity.
      WerteZuFeldern.Add(this.EinDol.Ueb(this.EinKontext, "Variable"), new List<string>(maxAnzahl));
      WerteZuFeldern.Add(this.EinDol.Ueb(this.EinKontext, "Variante"), new List<string>(maxAnzahl));
      WerteZuFeldern.Add(this.EinDol.Ueb(this.EinKontext, "Wert"), new List<string>(maxAnzahl));
      WerteZuFeldern.Add(
        this.EinDol.Ueb(this.EinKontext, "Name Eingangsdatensatz"),
        new List<string>(maxAnzahl));
      WerteZuFeldern.Add(this.EinDol.Ueb(this.EinKontext, "Datum"), new List<string>(maxAnzahl));

      switch (VarArt)
      {
        case VariablenArt.Raumbezogen:
        case VariablenArt.Punktbezogen:
        case VariablenArt.Kantenbezogen:
        case VariablenArt.Knotenbezogen:
          WerteZuFeldern.Add((FlaechenIdName), new List<string>(maxAnzahl));
          break;
        case VariablenArt.RaumZeitbezogen:
        case VariablenArt.PunktZeitbezogen:
        case VariablenArt.KantenZeitbezogen:
        case VariablenArt.KnotenZeitbezogen:
          WerteZuFeldern.Add((FlaechenIdName), new List<string>(maxAnzahl));
          // Edge and node time kinds read a "Zeitbezug" column, area and point time kinds a "Jahr"
          // column.
          WerteZuFeldern.Add(
            (VarArt == VariablenArt.KantenZeitbezogen || VarArt == VariablenArt.KnotenZeitbezogen) ? 
              this.EinDol.Ueb(this.EinKontext, "Zeitbezug") : 
              this.EinDol.Ueb(this.EinKontext, "Jahr"),
            new List<string>(maxAnzahl));
          break;
      }

      // The CSV path reads _importDatei and does not use TabName; the Excel path skips rows whose
      // Variable cell is empty.
      if (this._istCsvImport)
      {
        ok = LiesCsvDatei(this._importDatei, WerteZuFeldern);
      }
      else
      {
        // lies die Daten aus der Exceltabelle
        sql = $@"
SELECT 
  * 
FROM 
  `{TabName}` 
WHERE 
  `{this.EinDol.Ueb(this.EinKontext, "Variable")}` IS NOT NULL ";

        ok = LiesExcelTabellenblatt(sql, WerteZuFeldern);
      }
      
      if (!ok)
        return false;

      // lies die vorhanden Herkünfte / Eingangsdatensätze

      var VorhandeneEingangsdaten = GibVorhandeneHerkuenfte();

      // Inside the loop count equals i + 2, the sheet row of the record with the header in row 1;
      // after the loop it is above 1 only if at least one row was processed.
      long count = 1;
      try
      {
        // Leseschleife für die Datensätze des Tabellenblatts
        for (int i = 0; i < WerteZuFeldern.Values.First().Count; i++)
        {
          count++;
          if (this.AusAbbruch)
          {
            this.AusStatus = this.EinDol.Ueb(this.EinKontext, "Import durch Anwender abgebrochen!");
            this.EinDB.TransaktionAbbrechen();
            return false;
          }

          // Progress moves every second record and DoEvents runs every tenth.
          if (this.EinProgressBar != null && count % 2 == 0)
          {
            this.EinProgressBar.Increment(1);
            if (count % 10 == 0) Application.DoEvents();
          }

          string anName = WerteZuFeldern[this.EinDol.Ueb(this.EinKontext, "Variable")][i];
          string anVariante = WerteZuFeldern[this.EinDol.Ueb(this.EinKontext, "Variante")][i];
          // An empty variant means variant 1, matching the "name/1" keys of base variables.
          if (string.IsNullOrEmpty(anVariante)) anVariante = "1";
          double anWert = System.Convert.ToDouble(WerteZuFeldern[this.EinDol.Ueb(this.EinKontext, "Wert")][i]);
          string anHerkunft = WerteZuFeldern[this.EinDol.Ueb(this.EinKontext, "Name Eingangsdatensatz")][i];
          // A non-empty source name is replaced by its record ID as text; unknown names are
          // created once and cached, so a name repeated in the file creates only one record.
          if (!string.IsNullOrEmpty(anHerkunft))
          {
            if (!VorhandeneEingangsdaten.ContainsKey(anHerkunft))
            {
              int neueEingangsdatenId = this.ErzeugeHerkunftsEintrag(anHerkunft);
              if (neueEingangsdatenId == -1)
              {
                this.EinDB.AusStatus = this.EinDol.Ueb(this.EinKontext, "Fehler beim Erzeugen einer neuen Herkunft");
                this.EinDB.TransaktionAbbrechen();
                return false;
              }
              VorhandeneEingangsdaten.Add(anHerkunft, neueEingangsdatenId);
            }

            anHerkunft = VorhandeneEingangsdaten[anHerkunft].ToString();
          }

          string anDatum = WerteZuFeldern[this.EinDol.Ueb(this.EinKontext, "Datum")][i];
          string anId = string.Empty;
          string anZeitpunkt = string.Empty;
          switch (VarArt)
          {
            case VariablenArt.Raumbezogen:
            case VariablenArt.Punktbezogen:
            case VariablenArt.Kantenbezogen:
            case VariablenArt.Knotenbezogen:
              anId = WerteZuFeldern[FlaechenIdName][i];
              break;

            case VariablenArt.RaumZeitbezogen:
            case VariablenArt.PunktZeitbezogen:
            case VariablenArt.KantenZeitbezogen:
            case VariablenArt.KnotenZeitbezogen:
              anId = WerteZuFeldern[FlaechenIdName][i];
              anZeitpunkt = WerteZuFeldern[
                (VarArt == VariablenArt.KantenZeitbezogen || VarArt == VariablenArt.KnotenZeitbezogen) ? 
                  this.EinDol.Ueb(this.EinKontext, "Zeitbezug") : 
                  this.EinDol.Ueb(this.EinKontext, "Jahr")
                ][i];

              // Jahr kann ausnahmsweise auch als Datum formatiert sein
              if (Regex.IsMatch(anZeitpunkt, @"(\d\d\.){2}\d{4}", RegexOptions.Compiled))
              {
                // 31.12.2016
                anZeitpunkt = anZeitpunkt.Substring(6, 4) + anZeitpunkt.Substring(3, 2) + anZeitpunkt.Substring(0, 2);
                // wird zu 20161231
              }

              // After an optional reorder of a dd.mm.yyyy value, all non-digits are removed, e.g.
              // "2016-05" becomes "201605", which is then validated.
              anZeitpunkt = Regex.Replace(anZeitpunkt.Trim(), @"\D", "");
              // An invalid time stops the whole import, naming the row and the sheet.
              if (!IstGueltigerZeitpunkt(anZeitpunkt))
              {
                this.AusStatus = string.Format(this.EinDol.Ueb(this.EinKontext, "Kein gültiger Zeitpunkt in Zeile") + " {0} "
                                         + this.EinDol.Ueb(this.EinKontext, "des Tabellenblatts") + " {1}",
                                         count,
                                         TabName.Replace("$", ""));
                this.EinDB.TransaktionAbbrechen();
                return false;
              }
              break;
          }

          string anKey = anName + "/" + anVariante;
          if (!MapMetaDaten.ContainsKey(anKey))
          {
            // Two message forms: the variant is mentioned only when it is not 1.
            if (anVariante == "1")
            {
              this.AusStatus = string.Format(this.EinDol.Ueb(this.EinKontext, "Fehler beim Lesen der {0} in Zeile") + " {1} "
                                       + this.EinDol.Ueb(this.EinKontext, "des Tabellenblatts") + " {3}\n\n"
                                       + this.EinDol.Ueb(this.EinKontext, "Variable {2} nicht in Metadaten definiert"), 
                                       TabBeschreibung, count, anName, TabName.Replace("$", ""));
            }
            else
            {
              this.AusStatus = string.Format(this.EinDol.Ueb(this.EinKontext, "Fehler beim Lesen der {0} in Zeile") + " {1} "
                                       + this.EinDol.Ueb(this.EinKontext, "des Tabellenblatts") + " {4}\n\n"
                                       + this.EinDol.Ueb(this.EinKontext, "Variable {2} mit Variante {3} nicht in Metadaten definiert"), 
                                       TabBeschreibung, count, anName, anVariante, TabName.Replace("$", ""));
            }

            // Time-based kinds get a hint because VariablenIdLesen only returns variables with
            // category '1' in their time table.
            switch (VarArt)
            {
              case VariablenArt.KantenZeitbezogen:
              case VariablenArt.KnotenZeitbezogen:
              case VariablenArt.PunktZeitbezogen:
              case VariablenArt.RaumZeitbezogen:
                this.AusStatus += "\n" + this.EinDol.Ueb(this.EinKontext, "Möglicherweise ist die Variable nicht als Kategorie \"Eingangsdaten\" definiert");
                break;
            }

            this.EinDB.TransaktionAbbrechen();
            return false;
          }

          // m_CmdTemp must already hold parameters with these names; they are overwritten and
          // executed once per record.
          this.m_CmdTemp.Parameters["id_var"].Value = MapMetaDaten[anKey];
          // The variant text is converted to an integer; a non-numeric variant throws into the
          // catch.
          this.m_CmdTemp.Parameters["id_variante"].Value = System.Convert.ToInt32(anVariante);
          // An empty ID is stored as NULL; a non-numeric ID throws into the catch.
          if (string.IsNullOrEmpty(anId))
            this.m_CmdTemp.Parameters["id_flaeche"].Value = DBNull.Value;
          else
            this.m_CmdTemp.Parameters["id_flaeche"].Value = System.Convert.ToInt32(anId);
          this.m_CmdTemp.Parameters["wert"].Value = anWert;
          if (string.IsNullOrEmpty(anHerkunft))
            this.m_CmdTemp.Parameters["herkunft"].Value = DBNull.Value;
          else
            this.m_CmdTemp.Parameters["herkunft"].Value = anHerkunft;

          // anZeitpunkt stays empty for kinds without time reference; for time-based kinds it
          // holds 4, 6 or 8 digits, stored as an integer such as 20161231.
          if (string.IsNullOrEmpty(anZeitpunkt))
          {
            // nur für zeitbezogene Variablen zulässig
            this.m_CmdTemp.Parameters["jahr"].Value = DBNull.Value;
          }
          else
          {
            this.m_CmdTemp.Parameters["jahr"].Value = System.Convert.ToInt32(anZeitpunkt);
          }

          // An empty or unparsable date is stored as NULL rather than failing the row, and any
          // time of day is dropped.
          if (string.IsNullOrEmpty(anDatum))
          {
            this.m_CmdTemp.Parameters["datum"].Value = DBNull.Value;
          }
          else
          {
            DateTime Datum;
            if (DateTime.TryParse(anDatum, out Datum))
              this.m_CmdTemp.Parameters["datum"].Value = Datum.Date;
            else
              this.m_CmdTemp.Parameters["datum"].Value = DBNull.Value;
          }
          this.m_CmdTemp.ExecuteNonQuery();
        }
      }
      catch (Exception fehler)
      {
        // "{4}" goes through EinDol.Ueb as a literal format item and is then filled with "der
        // Datei" or "des Tabellenblatts", depending on the source.
        this.AusStatus = string.Format(this.EinDol.Ueb(this.EinKontext, "Fehler beim Lesen der {0} in Zeile") + " {1} " + this.EinDol.Ueb(this.EinKontext,"{4}") + " {3}\n\n{2}", 
          TabBeschreibung, count, fehler.Message, TabName.Replace("$", ""), this._istCsvImport ? "der Datei" : "des Tabellenblatts");
        this.EinDB.TransaktionAbbrechen();
        return false;
      }

      // führe ggf. Analyseanweisung der tempören Tabelle aus
      if (count > 1)
      {
        // The analysis statement for the temporary table runs only when at least one record was
        // processed.
        ok = this.EinDB.SQLAktion(m_ParSQLAnalyseTempTabelle);
      }
      if (!ok)
        return false;

      return true;
    }

    /// <summary>
    /// Hilfsfunktion zum prüfen, ob ein Zeitpunkt ein gültiger Wert ist
    /// </summary>
    /// <param name="zeitpunkt">Zeitpunkt yyyy oder yyyymm oder yyyymmdd</param>
    /// <returns>true, wenn gültiger Wert</returns>
    private bool IstGueltigerZeitpunkt(string zeitpunkt)
    {
      // The current year caps valid years.
      int gJahr = System.DateTime.Now.Year;

      // Only 4, 6 or 8 digits pass: yyyy, yyyymm or yyyymmdd.
      if (!Regex.IsMatch(zeitpunkt, @"^\d{4}(\d\d){0,2}$"))
        return false;

      try
      {
        // In the current year, months later than the current month are rejected.
        bool gDiesesJahr = int.Parse(zeitpunkt.Substring(0, 4)) == DateTime.Now.Year;

        switch (zeitpunkt.Length)
        {
          case 4:
          case 6:
          case 8:
            int tJahr = int.Parse(zeitpunkt.Substring(0, 4));
            // Years must lie between 1000 and the current year.
            if (tJahr < 1000 || tJahr > gJahr)
              return false;

            int tMonat;
            int tTag;
            if (zeitpunkt.Length != 4)
            {
              tMonat = int.Parse(zeitpunkt.Substring(4, 2));
              // Example: if now is March of the given year, month 04 is rejected; for earlier
              // years any month 01 to 12 passes.
              if (tMonat < 1 || tMonat > (gDiesesJahr ? System.DateTime.Now.Month : 12))
                return false;

              if (zeitpunkt.Length != 6)
              {
                tTag = int.Parse(zeitpunkt.Substring(6, 2));
                // An impossible day such as 30 February or 00 makes the DateTime constructor
                // throw, which the catch turns into false; future days are rejected.
                if (new DateTime(tJahr, tMonat, tTag) > System.DateTime.Now)
                  return false;
              }
            }

            break;
          default:
            return false;
        }

        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Hilfsfunktion zum Lesen der vorhandenen Quellen-ids
    /// </summary>
    /// <returns>Dictionary mit Literaturkürzel und Literatur-id</returns>
    private Dictionary<string, int> GibVorhandeneQuellen()
    {
      Dictionary<string, int> QuellenId = new Dictionary<string, int>();

      string sql = $@"
SELECT 
  reference_short, 
  id 
FROM 
  {(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_literatur{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} ";

      // EinDB has a single reader, so one left open by an earlier query is closed before reusing
      // it.
      if (this.EinDB.Reader != null && !this.EinDB.Reader.IsClosed)
      {
        this.EinDB.Reader.Close();
      }

      if (!this.EinDB.SQLAbfrage(sql))
      {
        // A failed query yields an empty dictionary.
        return QuellenId;
      }

      // The using block disposes the reader after the loop, even if a parse throws.
      using (EinDB.Reader)
      {
        while (this.EinDB.Reader.Read())
        {
          // Keys are reference_short texts; a repeated key keeps the last ID.
          QuellenId[this.EinDB.Reader["reference_short"].ToString()] = int.Parse(this.EinDB.Reader["id"].ToString());
        }
      }

      return QuellenId;
    }

    /// <summary>
    /// Hilfsfunktion zum Lesen der vorhandenen Eingangsdaten-ids
    /// </summary>
    /// <returns>Dictionary mit Eingangsdaten und Eingangsdaten-ids</returns>
    private Dictionary<string, int> GibVorhandeneHerkuenfte()
    {
      Dictionary<string, int> dict = new Dictionary<string, int>();

      string sql = $@"
SELECT 
  name, 
  id 
FROM 
  {(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}dokumentation.t_eingangsdaten{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} ";

      // A failed query yields an empty dictionary; a repeated name keeps the last ID read.
      if (!this.EinDB.SQLAbfrage(sql)) return dict;

      while (this.EinDB.Reader.Read())
        dict[this.EinDB.Reader["name"].ToString()] = int.Parse(this.EinDB.Reader["id"].ToString());

      this.EinDB.Reader.Close();

      return dict;
    }

    /// <summary>
    /// Hilfsfunktion zum anlegen eines neuen Quellen-Eintrags
    /// </summary>
    /// <param name="quelle">Quelle</param>
    /// <returns>Id der neue Literatur</returns>
    private int ErzeugeQuellenEintrag(string quelle)
    {
      int nId = -1;
      // The new ID is the highest existing one plus 1, or 1 for an empty table; e.g. highest 41
      // gives 42.
      string sql = $@"
SELECT 
  COALESCE(MAX(id) + 1, 1) AS id 
FROM 
  {(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_literatur{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} ";

      // -1 tells the caller that no entry was created.
      if (!this.EinDB.SQLAbfrage(sql)) return nId;

      if (this.EinDB.Reader.Read())
        nId = int.Parse(this.EinDB.Reader[0].ToString());

      this.EinDB.Reader.Close();

      // {0} is the double quote under SQLite and empty otherwise; values {2} to {5} are placed
      // inside single-quoted SQL literals.
      var Insert = @"
INSERT INTO {0}metadaten.t_literatur{0} 
  ( id, reference_short, bemerkung, angelegt_durch_anwender, angelegt_durch_institut ) 
VALUES 
  ({1}, '{2}', '{3}', '{4}', '{5}') ";
      // The remark uses the UTC date in the current culture's short date format and is inserted
      // without AlsTextFuerSql.
      string bemerkung = $"Am {DateTime.UtcNow:d} durch Datenimport entstanden";

      Insert = string.Format(
        Insert,
        (m_DBMS == DBMS.SQLite ? "\"" : string.Empty),
        nId,
        Erweiterungen.AlsTextFuerSql(quelle),
        bemerkung,
        Erweiterungen.AlsTextFuerSql(this.EinAnwender),
        Erweiterungen.AlsTextFuerSql(this.EinBereich));

      bool ok = this.EinDB.SQLAktion(Insert);
      // The ID is only returned when the insert succeeded, otherwise -1.
      return ok ? nId : -1;
    }

    /// <summary>
    /// Hilfsfunktion zum anlegen eines neuen Herkunfts-Eintrags 
    /// </summary>
    /// <param name="herkunft">Herkunft</param>
    /// <returns>Id der neuen Herkunft</returns>
    private int ErzeugeHerkunftsEintrag(string herkunft)
    {
      // Same ID scheme as ErzeugeQuellenEintrag, applied to t_eingangsdaten.
      int nId = -1;
      string sql = $@"
SELECT 
  COALESCE(MAX(id) + 1, 1) AS id 
FROM 
  {(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}dokumentation.t_eingangsdaten{(this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} ";

      if (!this.EinDB.SQLAbfrage(sql)) return nId;

      if (this.EinDB.Reader.Read())
        nId = int.Parse(this.EinDB.Reader[0].ToString());

      this.EinDB.Reader.Close();

      var Insert = @"
INSERT INTO {0}dokumentation.t_eingangsdaten{0} 
  ( id, beschreibung, name, bemerkungen, angelegt_durch_anwender, angelegt_durch_institut ) 
VALUES 
  ({1}, '{2}', '{3}', '{4}', '{5}', '{6}') ";
      // The name column gets at most the first 255 characters, while beschreibung gets the full
      // text; e.g. a 300-character source keeps 255 in name.
      string name = Erweiterungen.AlsTextFuerSql(herkunft.Substring(0, Math.Min(herkunft.Length, 255)));
      string bemerkung = $"Am {DateTime.UtcNow:d} durch Datenimport entstanden";

      Insert = string.Format(
        Insert,
        (m_DBMS == DBMS.SQLite ? "\"" : string.Empty),
        nId,
        Erweiterungen.AlsTextFuerSql(herkunft),
        name,
        bemerkung,
        Erweiterungen.AlsTextFuerSql(this.EinAnwender),
        Erweiterungen.AlsTextFuerSql(this.EinBereich));

      bool ok = this.EinDB.SQLAktion(Insert);
      // This ID is what TabelleTempDatenimportFuellen caches and writes as herkunft for every
      // record with this source name.
      return ok ? nId : -1;
    }
    #endregion
  }
}
