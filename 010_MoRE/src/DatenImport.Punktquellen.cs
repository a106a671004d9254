/*
 * Imports point sources from either a CSV file or an Excel worksheet into
 * eingangsdaten.t_punktquellen. Every row read into the column dictionary is passed through
 * m_CmdPunktquellen as typed parameters, with empty cells becoming NULL. Set-based SQL then works
 * on the staging table t_temp_datenimport_punktquellen: when EinUeberschreiben is set it first
 * updates rows whose id_punktquelle already exists, and it then inserts the ids not yet present,
 * mapping the type text to a key through metadaten.t_auswahlfelder. For a KKM import it then also
 * updates and appends node links in kkm_eingangsdaten.t_knoten_punktquellen. Once rows are being
 * written, each failure stores a message in AusStatus, calls TransaktionAbbrechen and returns
 * false.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using SYVELIO;
using MelleLor;
using DevExpress.Data;
using Npgsql;

namespace MoRE
{
  public partial class DatenImport: IDisposable
  {
    /// <summary>
    /// Returns true on success or when there is nothing to import, and false after any failure,
    /// with the reason in AusStatus where the code sets one. m_nPunktquellen is read first as the
    /// expected row count, used as list capacity, and is overwritten at the end with the number of
    /// rows inserted.
    /// </summary>
    private bool ImportPunktquellen()
    /* ---------------------------------------------------------------------------
    * Import Punktquellen (Anlagen und Indirekteinleitungen)
    * Datei lesen speichern
    * ------------------------------------------------------------------------*/
    {
      // With a count of zero the method succeeds at once, without touching the staging table or
      // the target tables.
      if (m_nPunktquellen == 0)
      {
        return true;
      }

      bool bRetValue;
      string sSql = string.Empty;

      // The staging table is emptied here only on PostgreSQL, so on PostgreSQL rows left from an
      // earlier run cannot reach the UPDATE and INSERT below.
      if (m_DBMS == DBMS.PostgreSQL)
      {
        sSql = ""
             + "DELETE FROM t_temp_datenimport_punktquellen ";
        bRetValue = EinDB.SQLAktion(sSql, FehlerArten.Abbruch);
        if (!bRetValue)
        {
          // This early failure only copies the database status; no transaction is aborted at this
          // point, unlike the failures after the rows have been read.
          this.AusStatus = this.EinDB.AusStatus;
          return false;
        }
      }

      // Namenszuordnung zwischen Exceltabelle und Datenbank
      Dictionary<string, List<string>> tab = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
      // Keys are the column headers as returned by EinDol.Ueb, compared without regard to case, so
      // a header in the file that differs only in case still matches. Each list starts with
      // capacity m_nPunktquellen; capacity only reserves space and does not add entries.
      tab.Add(EinDol.Ueb(EinKontext, "ID Punktquelle"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "ID Anlage"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Anlage-Id Herkunft"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "ID Analysegebiet"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Punktquellentyp"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Name"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Beschreibung"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Branchengruppe"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Haupttätigkeit"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Haupttätigkeitsnummer"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Nebentätigkeit"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Rechtswert Anlage"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Hochwert Anlage"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Koordinatensystem Anlage"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Datum der Fertigstellung der Anlage"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Datum der Schließung der Anlage"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Gültigkeit"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "ID Einleitstelle"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Einleitstelle Art"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Name der Einleitstelle"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Rechtswert Einleitstelle"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Hochwert Einleitstelle"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Koordinatensystem Einleitstelle"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Herkunft"), new List<string>(m_nPunktquellen));
      tab.Add(EinDol.Ueb(EinKontext, "Bemerkungen"), new List<string>(m_nPunktquellen));
      
      // Spalte für KKM 
      if (_istImportFuerKKM)
        tab.Add(EinDol.Ueb(EinKontext, "ID Knoten"), new List<string>(m_nPunktquellen));

      // Punktquellen lesen
      if (_istCsvImport)
      {
        // Whichever reader runs must fill every list with one value per data row in the same
        // order, because the loop below takes its row count from the first list and indexes all
        // lists with the same i.
        bRetValue = LiesCsvDatei(_importDatei, tab);
      }
      else
      {
        // The column list is built from the dictionary keys, so it also contains the node column
        // when _istImportFuerKKM is set. Backticks quote names containing spaces, the sheet name
        // gets the trailing "$" that Excel data providers expect for a worksheet, and rows without
        // a point source id are filtered out before reading.
        sSql = ""
             + "\r\n" + "SELECT "
             + "\r\n" + "  " + string.Join(",\n  ", tab.Keys.Select(k => "`" + k + "`")) + " "
             + "\r\n" + "FROM "
             + "\r\n" + "  `" + EinDol.Ueb(EinKontext, "Punktquellen") + "$` "
             + "\r\n" + "WHERE "
             + "\r\n" + "  `" + EinDol.Ueb(EinKontext, "ID Punktquelle") + "` IS NOT NULL ";
        // The query is handed over together with the dictionary, whose keys name the columns to be
        // filled from the result.
        bRetValue = LiesExcelTabellenblatt(sSql, tab);
      }
      // A failed read returns false directly, without aborting a transaction.
      if (!bRetValue)
      {
        return false;
      }

      // zaehler and i live outside the try so the catch block can still report the row. zaehler
      // starts at 1 and is raised before each row, so the first data row (i = 0) is reported as 2,
      // the worksheet row under a header line.
      long zaehler = 1;
      int i = 0;
      try
      {
        // The row count is taken from whichever list the dictionary yields first; with no data
        // rows the loop body never runs and the SQL steps below still execute against the staging
        // table.
        for (i = 0; i <= tab.Values.First().Count - 1; i++)
        {
          zaehler = zaehler + 1;
          // AusAbbruch is polled once per row; because Application.DoEvents runs below, a click in
          // the UI can set it during the loop.
          if (this.AusAbbruch)
          {
            this.AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
            this.EinDB.TransaktionAbbrechen();
            return false;
          }
          // The progress bar is optional; passing null just skips the progress display.
          if (this.EinProgressBar != null)
          {
            // Only even counter values step the bar, so it advances once per two rows: for i = 0,
            // 1, 2, 3 the counter is 2, 3, 4, 5 and the bar moves at i = 0 and i = 2.
            if (zaehler % 2 == 0)
            {
              this.EinProgressBar.Increment(1);
              Application.DoEvents();
            }
          }
          // Zugriff auf alle Variablen/Felder der Exceltabelle via lesender Zugriff auf Dictionary
          string s_ID_Punktquelle = tab[EinDol.Ueb(EinKontext, "ID Punktquelle")][i];
          string s_ID_Anlage = tab[EinDol.Ueb(EinKontext, "ID Anlage")][i];
          string s_Anlage_Id_Herkunft = tab[EinDol.Ueb(EinKontext, "Anlage-Id Herkunft")][i];
          string s_Id_Analysegebiet = tab[EinDol.Ueb(EinKontext, "ID Analysegebiet")][i];
          string s_Typ = tab[EinDol.Ueb(EinKontext, "Punktquellentyp")][i];
          string s_Name = tab[EinDol.Ueb(EinKontext, "Name")][i];
          string s_Beschreibung = tab[EinDol.Ueb(EinKontext, "Beschreibung")][i];
          string s_Branchengruppe = tab[EinDol.Ueb(EinKontext, "Branchengruppe")][i];
          string s_Haupttaetigkeit = tab[EinDol.Ueb(EinKontext, "Haupttätigkeit")][i];
          string s_Haupttaetigkeits_Nr = tab[EinDol.Ueb(EinKontext, "Haupttätigkeitsnummer")][i];
          string s_Nebentaetigkeit = tab[EinDol.Ueb(EinKontext, "Nebentätigkeit")][i];
          string s_Rechtswert_Anlage = tab[EinDol.Ueb(EinKontext, "Rechtswert Anlage")][i];
          string s_Hochwert_Anlage = tab[EinDol.Ueb(EinKontext, "Hochwert Anlage")][i];
          string s_Koordinatensystem_Anlage = tab[EinDol.Ueb(EinKontext, "Koordinatensystem Anlage")][i];
          string s_Datum_Fertigstellung_Anlage = tab[EinDol.Ueb(EinKontext, "Datum der Fertigstellung der Anlage")][i];
          string s_Datum_Schliessung_Anlage = tab[EinDol.Ueb(EinKontext, "Datum der Schließung der Anlage")][i];
          string s_Gueltigkeit = tab[EinDol.Ueb(EinKontext, "Gültigkeit")][i];
          string s_ID_Einleitstelle = tab[EinDol.Ueb(EinKontext, "ID Einleitstelle")][i];
          string s_Einleitstelle_Art = tab[EinDol.Ueb(EinKontext, "Einleitstelle Art")][i];
          string s_Name_Einleitstelle = tab[EinDol.Ueb(EinKontext, "Name der Einleitstelle")][i];
          string s_Rechtswert_Einleitstelle = tab[EinDol.Ueb(EinKontext, "Rechtswert Einleitstelle")][i];
          string s_Hochwert_Einleitstelle = tab[EinDol.Ueb(EinKontext, "Hochwert Einleitstelle")][i];
          string s_Koordinatensystem_Einleitstelle = tab[EinDol.Ueb(EinKontext, "Koordinatensystem Einleitstelle")][i];
          string s_Herkunft = tab[EinDol.Ueb(EinKontext, "Herkunft")][i];
          string s_Bemerkungen = tab[EinDol.Ueb(EinKontext, "Bemerkungen")][i];
          // Stays empty outside a KKM import, which makes id_knoten NULL for every row further
          // down.
          string s_ID_Knoten = string.Empty;

          if (_istImportFuerKKM)
          {
            s_ID_Knoten = tab[EinDol.Ueb(EinKontext, "ID Knoten")][i];
          }

          // The id is mandatory: an empty or non-numeric value makes int.Parse throw, which lands
          // in the catch block and aborts the import with the current row number.
          m_CmdPunktquellen.Parameters["id_punktquelle"].Value = int.Parse(s_ID_Punktquelle);
          // Each text column follows the same rule: null or "" becomes DBNull, anything else,
          // including a value of only spaces, is passed on unchanged.
          if (string.IsNullOrEmpty(s_ID_Anlage))
          {
            m_CmdPunktquellen.Parameters["anlage_id"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["anlage_id"].Value = s_ID_Anlage;
          }
          if (string.IsNullOrEmpty(s_Anlage_Id_Herkunft))
          {
            m_CmdPunktquellen.Parameters["anlage_id_art"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["anlage_id_art"].Value = s_Anlage_Id_Herkunft;
          }
          if (string.IsNullOrEmpty(s_Id_Analysegebiet))
          {
            m_CmdPunktquellen.Parameters["id_analysegebiet"].Value = DBNull.Value;
          }
          else
          {
            // Only non-empty values are parsed, so an empty area id is NULL while a non-numeric
            // one throws and aborts the import.
            m_CmdPunktquellen.Parameters["id_analysegebiet"].Value = int.Parse(s_Id_Analysegebiet);
          }
          if (string.IsNullOrEmpty(s_Typ))
          {
            m_CmdPunktquellen.Parameters["typ"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["typ"].Value = s_Typ;
          }
          if (string.IsNullOrEmpty(s_Name))
          {
            m_CmdPunktquellen.Parameters["name"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["name"].Value = s_Name;
          }
          if (string.IsNullOrEmpty(s_Beschreibung))
          {
            m_CmdPunktquellen.Parameters["beschreibung"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["beschreibung"].Value = s_Beschreibung;
          }
          if (string.IsNullOrEmpty(s_Gueltigkeit))
          {
            m_CmdPunktquellen.Parameters["gueltigkeit"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["gueltigkeit"].Value = s_Gueltigkeit;
          }
          if (string.IsNullOrEmpty(s_Branchengruppe))
          {
            m_CmdPunktquellen.Parameters["branchengruppe"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["branchengruppe"].Value = s_Branchengruppe;
          }
          if (string.IsNullOrEmpty(s_Haupttaetigkeit))
          {
            m_CmdPunktquellen.Parameters["haupttaetigkeit"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["haupttaetigkeit"].Value = s_Haupttaetigkeit;
          }
          if (string.IsNullOrEmpty(s_Nebentaetigkeit))
          {
            m_CmdPunktquellen.Parameters["nebentaetigkeit"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["nebentaetigkeit"].Value = s_Nebentaetigkeit;
          }
          if (string.IsNullOrEmpty(s_Haupttaetigkeits_Nr))
          {
            m_CmdPunktquellen.Parameters["haupttaetigkeitsnummer"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["haupttaetigkeitsnummer"].Value = s_Haupttaetigkeits_Nr;
          }
          // Datum sind in der Exceltabelle auch als Text gespeichert
          DateTime datum;
          // DateTime.TryParse uses the current culture; a value it cannot read is stored as NULL
          // instead of raising an error, so a malformed date silently leaves the column empty.
          if (DateTime.TryParse(s_Datum_Fertigstellung_Anlage, out datum))
          {
            m_CmdPunktquellen.Parameters["datum_fertigstellung"].Value = datum;
          }
          else
          {
            m_CmdPunktquellen.Parameters["datum_fertigstellung"].Value = DBNull.Value;
          }
          if (DateTime.TryParse(s_Datum_Schliessung_Anlage, out datum))
          {
            m_CmdPunktquellen.Parameters["datum_schliessung"].Value = datum;
          }
          else
          {
            m_CmdPunktquellen.Parameters["datum_schliessung"].Value = DBNull.Value;
          }
          if (string.IsNullOrEmpty(s_Koordinatensystem_Anlage))
          {
            m_CmdPunktquellen.Parameters["koordinatensystem"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["koordinatensystem"].Value = s_Koordinatensystem_Anlage;
          }
          // The coordinates are parsed with double.TryParse and the current culture, so whether
          // "3.5" or "3,5" is read as a number depends on the system settings; unreadable values
          // become NULL without an error.
          double wert;
          if (double.TryParse(s_Rechtswert_Anlage, out wert))
          {
            m_CmdPunktquellen.Parameters["rechtswert"].Value = wert;
          }
          else
          {
            m_CmdPunktquellen.Parameters["rechtswert"].Value = DBNull.Value;
          }
          if (double.TryParse(s_Hochwert_Anlage, out wert))
          {
            m_CmdPunktquellen.Parameters["hochwert"].Value = wert;
          }
          else
          {
            m_CmdPunktquellen.Parameters["hochwert"].Value = DBNull.Value;
          }
          if (string.IsNullOrEmpty(s_ID_Einleitstelle))
          {
            m_CmdPunktquellen.Parameters["einleitstelle_id"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["einleitstelle_id"].Value = s_ID_Einleitstelle;
          }
          if (string.IsNullOrEmpty(s_Einleitstelle_Art))
          {
            m_CmdPunktquellen.Parameters["einleitstelle_art"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["einleitstelle_art"].Value = s_Einleitstelle_Art;
          }
          if (string.IsNullOrEmpty(s_Name_Einleitstelle))
          {
            m_CmdPunktquellen.Parameters["einleitstelle_name"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["einleitstelle_name"].Value = s_Name_Einleitstelle;
          }
          // The outlet coordinates follow the same rule as the facility coordinates: readable
          // numbers are stored as double, everything else as NULL.
          if (double.TryParse(s_Rechtswert_Einleitstelle, out wert))
          {
            m_CmdPunktquellen.Parameters["einleitstelle_rechtswert"].Value = wert;
          }
          else
          {
            m_CmdPunktquellen.Parameters["einleitstelle_rechtswert"].Value = DBNull.Value;
          }
          if (double.TryParse(s_Hochwert_Einleitstelle, out wert))
          {
            m_CmdPunktquellen.Parameters["einleitstelle_hochwert"].Value = wert;
          }
          else
          {
            m_CmdPunktquellen.Parameters["einleitstelle_hochwert"].Value = DBNull.Value;
          }
          if (string.IsNullOrEmpty(s_Koordinatensystem_Einleitstelle))
          {
            m_CmdPunktquellen.Parameters["einleitstelle_koordinatensystem"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["einleitstelle_koordinatensystem"].Value = s_Koordinatensystem_Einleitstelle;
          }
          if (string.IsNullOrEmpty(s_Herkunft))
          {
            m_CmdPunktquellen.Parameters["herkunft"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["herkunft"].Value = s_Herkunft;
          }
          if (string.IsNullOrEmpty(s_Bemerkungen))
          {
            m_CmdPunktquellen.Parameters["bemerkungen"].Value = DBNull.Value;
          }
          else
          {
            m_CmdPunktquellen.Parameters["bemerkungen"].Value = s_Bemerkungen;
          }
          // Knotennummer nur beim Import für KKM
          if (string.IsNullOrEmpty(s_ID_Knoten))
          {
            m_CmdPunktquellen.Parameters["id_knoten"].Value = DBNull.Value;
          }
          else
          {
            // In a KKM import the node id must be numeric when present; text here throws and
            // aborts the import like a bad point source id.
            m_CmdPunktquellen.Parameters["id_knoten"].Value = int.Parse(s_ID_Knoten);
          }
          // The command runs once per row; any database exception raised here is caught below with
          // the current row number.
          m_CmdPunktquellen.ExecuteNonQuery();
        }
      }
      catch (System.Exception ex)
      {
        // The translated text carries the placeholder {2} for the translated table name, while {0}
        // (row counter) and {1} (exception message) are appended after it, e.g. row 5 yields "...
        // Zeile 5" followed by two line breaks and the message.
        this.AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", zaehler, ex.Message, EinDol.Ueb(EinKontext, "Punktquellen"));
        this.EinDB.TransaktionAbbrechen();
        return false;
      }

      // Overwriting is optional; without it rows whose id already exists in the target table are
      // left unchanged, since the INSERT below only adds new ids.
      if (this.EinUeberschreiben)
      {
        // Datensätze mit gleichem Schlüssel aktualisieren
        sSql = ""
             + $"\r\n" + $"UPDATE "
             + $"\r\n" + $"  eingangsdaten.t_punktquellen "
             + $"\r\n" + $"SET "
             + $"\r\n" + $"  anlage_id = t.anlage_id, "
             + $"\r\n" + $"  anlage_id_art = t.anlage_id_art, "
             + $"\r\n" + $"  id_analysegebiet = t.id_analysegebiet, "
             + $"\r\n" + $"  typ = awf.schluessel, "
             + $"\r\n" + $"  name = t.name, "
             + $"\r\n" + $"  beschreibung = t.beschreibung, "
             + $"\r\n" + $"  gueltigkeit = t.gueltigkeit, "
             + $"\r\n" + $"  branchengruppe = t.branchengruppe, "
             + $"\r\n" + $"  haupttaetigkeit = t.haupttaetigkeit, "
             + $"\r\n" + $"  nebentaetigkeit = t.nebentaetigkeit, "
             + $"\r\n" + $"  haupttaetigkeitsnummer = t.haupttaetigkeitsnummer, "
             + $"\r\n" + $"  datum_fertigstellung = t.datum_fertigstellung, "
             + $"\r\n" + $"  datum_schliessung = t.datum_schliessung, "
             + $"\r\n" + $"  hochwert = t.hochwert, "
             + $"\r\n" + $"  rechtswert = t.rechtswert, "
             + $"\r\n" + $"  koordinatensystem = t.koordinatensystem, "
             + $"\r\n" + $"  einleitstelle_id = t.einleitstelle_id, "
             + $"\r\n" + $"  einleitstelle_art = t.einleitstelle_art, "
             + $"\r\n" + $"  einleitstelle_name = t.einleitstelle_name, "
             + $"\r\n" + $"  einleitstelle_rechtswert = t.einleitstelle_rechtswert, "
             + $"\r\n" + $"  einleitstelle_hochwert = t.einleitstelle_hochwert, "
             + $"\r\n" + $"  einleitstelle_koordinatensystem = t.einleitstelle_koordinatensystem, "
             + $"\r\n" + $"  herkunft = t.herkunft, "
             + $"\r\n" + $"  bemerkungen = t.bemerkungen, "
             + $"\r\n" + $"  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, "
             + $"\r\n" + $"  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, "
             + $"\r\n" + $"  angelegt_am = {$"'{DateTime.UtcNow:u}'"} "
             + $"\r\n" + $"FROM "
             + $"\r\n" + $"  t_temp_datenimport_punktquellen t LEFT JOIN "
             + $"               metadaten.t_auswahlfelder awf "
             + $"\r\n" + $"                                    ON        awf.thema = '{EinDol.Ueb(EinKontext, "Punktquellen > Typ").AlsTextFuerSql()}' "
             + $"\r\n" + $"                                              AND (t.typ = awf.wert "
             + $"\r\n" + $"                                                   OR "
             + $"\r\n" + $"                                                  (t.typ IS NULL AND awf.wert IS NULL))"
             + $"\r\n" + $"WHERE "
             + $"\r\n" + $"  eingangsdaten.t_punktquellen.id_punktquelle = t.id_punktquelle ";

        // For SQLite the statement built above is replaced completely: every column takes its
        // value from a correlated subquery on the same id, and the EXISTS clause limits the update
        // to ids present in the staging table. Square brackets make the dotted name one table
        // name. The type is looked up the same way as in the PostgreSQL join, so an unknown type
        // text yields NULL.
        if (m_DBMS == DBMS.SQLite)
        {
          sSql = ""
               + $"\r\n" + $"UPDATE "
               + $"\r\n" + $"  [eingangsdaten.t_punktquellen] "
               + $"\r\n" + $"SET "
               + $"\r\n" + $"  anlage_id = (SELECT anlage_id FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  anlage_id_art = (SELECT anlage_id_art FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  id_analysegebiet = (SELECT id_analysegebiet FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  typ = (SELECT awf.schluessel FROM t_temp_datenimport_punktquellen t LEFT JOIN [metadaten.t_auswahlfelder] awf "
               + $"\r\n" + $"                                                                      ON        awf.thema = '{EinDol.Ueb(EinKontext, "Punktquellen > Typ").AlsTextFuerSql()}' "
               + $"\r\n" + $"                                                                                AND (t.typ = awf.wert "
               + $"\r\n" + $"                                                                                     OR "
               + $"\r\n" + $"                                                                                    (t.typ IS NULL AND awf.wert IS NULL))"
               + $"\r\n" + $"                               WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle), "
               + $"\r\n" + $"  name = (SELECT name FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  beschreibung = (SELECT beschreibung FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  gueltigkeit = (SELECT gueltigkeit FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  branchengruppe = (SELECT branchengruppe FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  haupttaetigkeit = (SELECT haupttaetigkeit FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  nebentaetigkeit = (SELECT nebentaetigkeit FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  haupttaetigkeitsnummer = (SELECT haupttaetigkeitsnummer FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  datum_fertigstellung = (SELECT datum_fertigstellung FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  datum_schliessung = (SELECT datum_schliessung FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  hochwert = (SELECT hochwert FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  rechtswert = (SELECT rechtswert FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  koordinatensystem = (SELECT koordinatensystem FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  einleitstelle_id = (SELECT einleitstelle_id FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  einleitstelle_art = (SELECT einleitstelle_art FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  einleitstelle_name = (SELECT einleitstelle_name FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  einleitstelle_rechtswert = (SELECT einleitstelle_rechtswert FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  einleitstelle_hochwert = (SELECT einleitstelle_hochwert FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  einleitstelle_koordinatensystem = (SELECT einleitstelle_koordinatensystem FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  herkunft = (SELECT herkunft FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle),  "
               + $"\r\n" + $"  bemerkungen = (SELECT bemerkungen FROM t_temp_datenimport_punktquellen t WHERE [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle), "
               + $"\r\n" + $"  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, "
               + $"\r\n" + $"  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, "
               + $"\r\n" + $"  angelegt_am = {$"'{DateTime.UtcNow:u}'"} "
               + $"\r\n" + $"WHERE "
               + $"\r\n" + $"  EXISTS ( "
               + $"\r\n" + $"          SELECT "
               + $"\r\n" + $"            1 "
               + $"\r\n" + $"          FROM "
               + $"\r\n" + $"            t_temp_datenimport_punktquellen t "
               + $"\r\n" + $"          WHERE "
               + $"\r\n" + $"            [eingangsdaten.t_punktquellen].id_punktquelle = t.id_punktquelle "
               + $"\r\n" + $"         ) ";
        }
        // Only rows whose id matches a staging row are changed; the user, institute and a UTC
        // timestamp in the "u" format ("yyyy-MM-dd HH:mm:ssZ") are written with them.
        bRetValue = EinDB.SQLAktion(sSql);
        if (!bRetValue)
        {
          this.AusStatus = EinDB.AusStatus;
          this.EinDB.TransaktionAbbrechen();
          return false;
        }
        // The affected row count of the update is kept as the number of updated point sources.
        m_nPunktquellenAktualisiert = EinDB.DatensaetzeBetroffen;
      }

      // Datensätze mit neuen Schlüssel anfügen
      sSql = ""
           + $"\r\n" + $"INSERT INTO " + ((m_DBMS == DBMS.SQLite) ? @"""" : "") + $"eingangsdaten.t_punktquellen" + ((m_DBMS == DBMS.SQLite) ? @"""" : "")
           + $"\r\n" + $"(" 
           + $"\r\n" + $"  id_punktquelle, anlage_id, anlage_id_art, id_analysegebiet, typ, name, "
           + $"\r\n" + $"  beschreibung, gueltigkeit, branchengruppe, haupttaetigkeit, nebentaetigkeit, "
           + $"\r\n" + $"  haupttaetigkeitsnummer, datum_fertigstellung, datum_schliessung, "
           + $"\r\n" + $"  hochwert, rechtswert, koordinatensystem, einleitstelle_id, einleitstelle_art, "
           + $"\r\n" + $"  einleitstelle_name, einleitstelle_rechtswert, einleitstelle_hochwert, "
           + $"\r\n" + $"  einleitstelle_koordinatensystem, herkunft, bemerkungen, "
           + $"\r\n" + $"  angelegt_durch_anwender, angelegt_durch_institut, angelegt_am "
           + $"\r\n" + $")"
           + $"\r\n" + $"SELECT "
           + $"\r\n" + $"  t.id_punktquelle, t.anlage_id, t.anlage_id_art, t.id_analysegebiet, awf.schluessel, t.name, "
           + $"\r\n" + $"  t.beschreibung, t.gueltigkeit, t.branchengruppe, t.haupttaetigkeit, t.nebentaetigkeit, "
           + $"\r\n" + $"  t.haupttaetigkeitsnummer, t.datum_fertigstellung, t.datum_schliessung, "
           + $"\r\n" + $"  t.hochwert, t.rechtswert, t.koordinatensystem, t.einleitstelle_id, t.einleitstelle_art, "
           + $"\r\n" + $"  t.einleitstelle_name, t.einleitstelle_rechtswert, t.einleitstelle_hochwert, "
           + $"\r\n" + $"  t.einleitstelle_koordinatensystem, t.herkunft, t.bemerkungen, "
           + $"\r\n" + $"  {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, "
           + $"\r\n" + $"  {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, "
           + $"\r\n" + $"  {$"'{DateTime.UtcNow:u}'"} "
           + $"\r\n" + $"FROM "
           + $"\r\n" + $"  t_temp_datenimport_punktquellen t LEFT JOIN "
           + $"               " + ((m_DBMS == DBMS.SQLite) ? @"""" : "") + $"metadaten.t_auswahlfelder" + ((m_DBMS == DBMS.SQLite) ? @"""" : "") + $" awf "
           + $"\r\n" + $"                                    ON        awf.thema = '{EinDol.Ueb(EinKontext, "Punktquellen > Typ").AlsTextFuerSql()}' "
           + $"\r\n" + $"                                              AND (t.typ = awf.wert "
           + $"\r\n" + $"                                                   OR "
           + $"\r\n" + $"                                                  (t.typ IS NULL AND awf.wert IS NULL))"
           + $"\r\n" + $"WHERE "
           + $"\r\n" + $"  NOT EXISTS ( "
           + $"\r\n" + $"              SELECT "
           + $"\r\n" + $"                1 "
           + $"\r\n" + $"              FROM "
           + $"\r\n" + $"                " + ((m_DBMS == DBMS.SQLite) ? @"""" : "") + $"eingangsdaten.t_punktquellen" + ((m_DBMS == DBMS.SQLite) ? @"""" : "") + $" p "
           + $"\r\n" + $"              WHERE "
           + $"\r\n" + $"                t.id_punktquelle = p.id_punktquelle "
           + $"\r\n" + $"             ) ";
      // The INSERT takes only staging rows whose id is missing in the target table, so ids handled
      // by the update above are not inserted twice. The LEFT JOIN keeps rows with an unknown type
      // and stores NULL as their key; a NULL type matches a selection entry whose value is also
      // NULL. On SQLite the double quotes make the dotted names single table names.
      bRetValue = EinDB.SQLAktion(sSql);
      if (!bRetValue)
      {
        this.AusStatus = EinDB.AusStatus;
        this.EinDB.TransaktionAbbrechen();
        return false;
      }
      // From here on m_nPunktquellen holds the number of newly inserted rows, not the number of
      // rows read.
      m_nPunktquellen = EinDB.DatensaetzeBetroffen;

      // Without KKM the import ends after the point source table; the node link steps below run
      // only for KKM.
      if (!this._istImportFuerKKM)
      {
        return true;
      }

      // Knotennummern anhängen
      // Vorhandenen Knoten-PQ-Tabelle im KKM in Temporären Tabelle speichern 
      sSql = ""
       + $"\r\n" + $"CREATE TEMP TABLE t_temp_knoten_mit_punktquelle AS "
       + $"\r\n" + $"SELECT "
       + $"\r\n" + $"  id_punktquelle "
       + $"\r\n" + $"FROM "
       + $"\r\n" + $"  {((this.m_DBMS == DBMS.SQLite) ? "\"" : "")}kkm_eingangsdaten.t_knoten_punktquellen{ ((this.m_DBMS == DBMS.SQLite) ? "\"" : "")} ";
      // The temporary table is created with CREATE TEMP TABLE ... AS SELECT from the current link
      // table; a failure aborts the transaction like the other write steps.
      bRetValue = this.EinDB.SQLAktion(sSql);
      if (!bRetValue)
      {
        this.AusStatus = this.EinDB.AusStatus;
        this.EinDB.TransaktionAbbrechen();
        return false;
      }

      // KKM: Knoten-Punktquellen-Beziehungen aktualisieren
      if (this.EinUeberschreiben)
      {
        // On PostgreSQL existing links are updated with UPDATE ... FROM, matched by point source
        // id only, so a link gets the node id of the staging row with that point source id.
        sSql = ""
             + $"\r\n" + $"UPDATE "
             + $"\r\n" + $"  kkm_eingangsdaten.t_knoten_punktquellen "
             + $"\r\n" + $"SET "
             + $"\r\n" + $"  id_knoten = t.id_knoten, "
             + $"\r\n" + $"  angelegt_durch_anwender = {(string.IsNullOrEmpty(this.EinAnwender)? "NULL" : $"'{this.EinAnwender.AlsTextFuerSql()}'")}, "
             + $"\r\n" + $"  angelegt_durch_institut = {(string.IsNullOrEmpty(this.EinBereich)?"NULL": $"'{this.EinBereich.AlsTextFuerSql()}'")}, "
             + $"\r\n" + $"  angelegt_am = {$"'{DateTime.UtcNow:u}'"} "
             + $"\r\n" + $"FROM "
             + $"\r\n" + $"  t_temp_datenimport_punktquellen t "
             + $"\r\n" + $"WHERE "
             + $"\r\n" + $"  kkm_eingangsdaten.t_knoten_punktquellen.id_punktquelle = t.id_punktquelle ";
        // SQLite gets the same update written with a correlated subquery for id_knoten and an
        // EXISTS filter, so links whose point source is not in the staging table stay unchanged.
        if (this.m_DBMS == DBMS.SQLite)
        {
          sSql = ""
               + $"\r\n" + $"UPDATE "
               + $"\r\n" + $"  [kkm_eingangsdaten.t_knoten_punktquellen] "
               + $"\r\n" + $"SET "
               + $"\r\n" + $"  id_knoten = ( "
               + $"\r\n" + $"                SELECT "
               + $"\r\n" + $"                  id_knoten "
               + $"\r\n" + $"                FROM "
               + $"\r\n" + $"                  t_temp_datenimport_punktquellen t "
               + $"\r\n" + $"                WHERE "
               + $"\r\n" + $"                  [kkm_eingangsdaten.t_knoten_punktquellen].id_punktquelle = t.id_punktquelle "
               + $"\r\n" + $"              ), "
               + $"\r\n" + $"  angelegt_durch_anwender = {(string.IsNullOrEmpty(this.EinAnwender) ? "NULL" : $"'{this.EinAnwender.AlsTextFuerSql()}'")}, "
               + $"\r\n" + $"  angelegt_durch_institut = {(string.IsNullOrEmpty(this.EinBereich) ? "NULL" : $"'{this.EinBereich.AlsTextFuerSql()}'")}, "
               + $"\r\n" + $"  angelegt_am = {$"'{DateTime.UtcNow:u}'"} "
               + $"\r\n" + $"WHERE "
               + $"\r\n" + $"  EXISTS ( "
               + $"\r\n" + $"          SELECT "
               + $"\r\n" + $"            1 "
               + $"\r\n" + $"          FROM "
               + $"\r\n" + $"            t_temp_datenimport_punktquellen t "
               + $"\r\n" + $"          WHERE "
               + $"\r\n" + $"            [kkm_eingangsdaten.t_knoten_punktquellen].id_punktquelle = t.id_punktquelle "
               + $"\r\n" + $"         ) ";
        }
        // Runs whichever update was chosen above; a failure rolls back everything written so far.
        bRetValue = this.EinDB.SQLAktion(sSql);
        if (!bRetValue)
        {
          this.AusStatus = this.EinDB.AusStatus;
          this.EinDB.TransaktionAbbrechen();
          return false;
        }
      }

      // Temporäre Tabelle t_temp_knoten_punktquellen erzeugen
      sSql = ""
           + $"\r\n" + $"CREATE TEMP TABLE t_temp_knoten_punktquellen AS "
           + $"\r\n" + $"SELECT "
           + $"\r\n" + $"  id_knoten, "
           + $"\r\n" + $"  id_punktquelle "
           + $"\r\n" + $"FROM "
           + $"\r\n" + $"  t_temp_datenimport_punktquellen ;"
           + $"\r\n"
           + $"\r\n" + $"CREATE UNIQUE INDEX i_temp_knoten_punktquellen "
           + $"\r\n" + $"ON t_temp_knoten_punktquellen (id_knoten, id_punktquelle) ; "
           + $"\r\n"
           + $"\r\n" + $"ANALYZE t_temp_knoten_punktquellen ; ";
      // The three statements run in one call. The unique index on (id_knoten, id_punktquelle)
      // makes the whole step fail if the staging table holds the same pair twice, and ANALYZE
      // refreshes the planner statistics for the new table.
      bRetValue = EinDB.SQLAktion(sSql);
      if (!bRetValue)
      {
        this.AusStatus = this.EinDB.AusStatus;
        this.EinDB.TransaktionAbbrechen();
        return false;
      }

      // Datensätze mit neuem Schlüssel anfügen
      var sInkrement = (this.m_DBMS == DBMS.SQLite) ? "rowid" : "ROW_NUMBER() OVER(PARTITION BY 1)";
      // New link ids are the current maximum id plus a per-row increment; COALESCE makes an empty
      // table start from 0. On PostgreSQL ROW_NUMBER numbers only the rows passing the NOT EXISTS
      // filter, so with a maximum of 40 and three new pairs the ids are 41, 42 and 43. On SQLite
      // the temporary table's rowid is added instead, so rows skipped by the filter leave gaps:
      // rowids 1 and 3 give 41 and 43.
      sSql = ""
           + $"\r\n" + $"INSERT INTO {((m_DBMS == DBMS.SQLite) ? "\"" : "")}kkm_eingangsdaten.t_knoten_punktquellen{ ((m_DBMS == DBMS.SQLite) ? "\"" : "")} "
           + $"\r\n" + $"  ( id, id_knoten, id_punktquelle,  "
           + $"\r\n" + $"    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am )"
           + $"\r\n" + $"SELECT "
           + $"\r\n" + $"  ( "
           + $"\r\n" + $"    SELECT "
           + $"\r\n" + $"      COALESCE(MAX(id), 0) "
           + $"\r\n" + $"    FROM "
           + $"\r\n" + $"      {((m_DBMS == DBMS.SQLite) ? "\"" : "")}kkm_eingangsdaten.t_knoten_punktquellen{ ((m_DBMS == DBMS.SQLite) ? "\"" : "")} "
           + $"\r\n" + $"  ) + {sInkrement}, "
           + $"\r\n" + $"  id_knoten, "
           + $"\r\n" + $"  id_punktquelle, "
           + $"\r\n" + $"  {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, "
           + $"\r\n" + $"  {(string.IsNullOrEmpty(EinBereich)?"NULL": $"'{EinBereich.AlsTextFuerSql()}'")}, "
           + $"\r\n" + $"  {$"'{DateTime.UtcNow:u}'"} "
           + $"\r\n" + $"FROM "
           + $"\r\n" + $"  t_temp_knoten_punktquellen tmp "
           + $"\r\n" + $"WHERE "
           + $"\r\n" + $"  NOT EXISTS ( "
           + $"\r\n" + $"              SELECT "
           + $"\r\n" + $"                1 "
           + $"\r\n" + $"              FROM "
           + $"\r\n" + $"                {((m_DBMS == DBMS.SQLite) ? "\"" : "")}kkm_eingangsdaten.t_knoten_punktquellen{ ((m_DBMS == DBMS.SQLite) ? "\"" : "")} q "
           + $"\r\n" + $"              WHERE "
           + $"\r\n" + $"                    tmp.id_knoten = q.id_knoten "
           + $"\r\n" + $"                AND tmp.id_punktquelle = q.id_punktquelle "
           + $"\r\n" + $"             ) ";
      // Only pairs not yet present in the link table are inserted, so pairs already present are
      // skipped on a repeated import.
      bRetValue = EinDB.SQLAktion(sSql);
      if (!bRetValue)
      {
        this.AusStatus = this.EinDB.AusStatus;
        this.EinDB.TransaktionAbbrechen();
        return false;
      }

      // Success means the point sources and, for KKM, the node links have been written inside the
      // transaction the abort calls refer to.
      return true;
    }
  }
}
