/*
 * Reads the rows of the first table of the opened Excel source and turns them into pending
 * database and document work for the partial ExcelImport class. ExcelDatenHolenNoHDR resets the
 * shared result lists and counters and moves the reader to the configured header row, whose cell
 * values become the column names. It then walks the data rows. Each cell is rewritten by the
 * configured replacements, substituted into document templates and check strings, and assigned to
 * the matching import column. Rows that are not empty and are not rejected go to SQLErzeugen, and
 * their document files are matched and queued. PruefPlatzhalterErsetzen fills the check strings,
 * and message boxes can stop the run unless the import is silent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SYVELIO;

namespace MelreLix
{
  /// <summary>
  /// Klasse für den Excel-Import
  /// </summary>
  public partial class ExcelImport
  {
    #region Daten aus Excel ohne Spaltenüberschriften holen
    /// <summary>
    /// Lesen der Excel-Daten
    /// </summary>
    private bool ExcelDatenHolenNoHDR()
    {
      // Logging is optional throughout: each log call is guarded by a null check on m_Log, while
      // FehlerUndWarnmeldungAusgeben is called whether or not a log exists.
      if (m_Log != null)
        m_Log.Eintrag(Log.Wichtigkeit.Information, "  ------\t---------------------------");
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  START:\t-- DATEN AUS EXCEL LESEN --");
      //Zeilen-Puffer initialisieren
      if (m_SQLs != null)
      {
        m_SQLs = null;
      }
      // Each call starts from fresh result lists, so SQL statements, document entries and label
      // lists from an earlier file do not carry over into this one.
      m_SQLs = new List<string>();
      //SQLs für die Dokumente erzeugen
      if (m_DokuSQLs != null)
      {
        m_DokuSQLs = null;
      }
      m_DokuSQLs = new List<string>();
      //SQLs zum Löschen der Dokumente erzeugen
      if (m_DokuLoeschenSQLs != null)
      {
        m_DokuLoeschenSQLs = null;
      }
      m_DokuLoeschenSQLs = new List<string>();
      //Dokumente
      if (m_DokuDateien != null)
      {
        m_DokuDateien = null;
      }
      m_DokuDateien = new List<DokuDatei>();
      //Bezeichnungen nicht löschen
      if (m_BezeichnungenNichtLoeschen != null)
      {
        m_BezeichnungenNichtLoeschen = null;
      }
      m_BezeichnungenNichtLoeschen = new List<string>();
      //Bezeichnungen die synchronisiert werden sollen
      if (m_BezeichnungenAusgeben != null)
      {
        m_BezeichnungenAusgeben = null;
      }
      m_BezeichnungenAusgeben = new List<VorhandenerDS>();
      //Anzahl Updates und Inserts
      m_AnzUpdates = 0;
      // The counters start at zero on every call; the delete step after the last row runs only if
      // m_AnzUpdates is above zero by then.
      m_AnzInserts = 0;
      m_AnzDeletes = 0;
      //Tabelle einlesen
      if (m_ExcelDB == null) return false;
      // Only the first entry of Tabellen is read; single quotes are stripped and the name is
      // wrapped in backticks, so a name like 'Daten$' is queried as `Daten$`.
      string sSQL = string.Format("SELECT * FROM `{0}`", m_ExcelDB.Tabellen[0].Replace("'", ""));
      // A failed query is logged and reported with the SQL text, and the method returns false
      // before any row is touched.
      if (!m_ExcelDB.SQLAbfrage(sSQL))
      {
        if (m_Log != null)
          m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t   Daten konnten nicht gelesen werden! SQL: " + sSQL);
        FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei {0}: Daten konnten nicht gelesen werden! SQL: {1}", m_AktuelleExcelDatei, sSQL));
        return false;
      }
      if (m_ExcelSpaltennamen != null)
      {
        m_ExcelSpaltennamen = null;
      }
      m_ExcelSpaltennamen = new List<string>();
      // An empty result ends the read with false, so the column check, the checks and SQL
      // generation are all skipped.
      if (!m_ExcelDB.Reader.HasRows)
      {
        return false;
      }
      // Counts the rows read from the reader so far, so after each Read it is the number of the
      // current row within the query result; log and warning messages use this number as the Excel
      // row.
      int iZeile = 0;
      //Zeiger auf die Excel-Zeile mit Überschrift setzen
      try
      {
        // The do-while always reads at least once: with m_ExcelZeileUeberschrift = 3 it reads
        // three times, iZeile ends at 3, and the names come from the third row; a value of 0 or 1
        // both give the first row.
        do
        {
          m_ExcelDB.Reader.Read();
          iZeile++;
        }
        while (iZeile < m_ExcelZeileUeberschrift);
        // The names are the cell texts of that row, one per field, so the list has FieldCount
        // entries and index i later lines up with reader column i.
        for (int i = 0; i < m_ExcelDB.Reader.FieldCount; i++)
        {
          string sName = m_ExcelDB.Reader[i].ToString();
          m_ExcelSpaltennamen.Add(sName);
        }
      }
      catch (Exception ex)
      {
        // Any exception while positioning on or reading the header row is logged with its full
        // text and reported; the reader is then closed and the call returns false.
        if (m_Log != null)
          m_Log.Eintrag(Log.Wichtigkeit.Fehler,
            "      \t   Fehler beim Einlesen der Excel-Daten! Ausnahme:\r\n\r\n"
            + ex.ToString() + "\r\n");
        FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei {0}: Fehler beim Einlesen der Excel-Daten!", m_AktuelleExcelDatei));
        m_ExcelDB.Reader.Close();
        return false;
      }
      //Überprüfung Spaltenanzahl aus Excel mit Spaltenanzahl aus der Konfgiuration
      if (m_ExcelSpaltennamen.Count != m_Spalten.Count)
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t   Unerwartete Anzahl von Spalten!");
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t   Erwartet: " + m_Spalten.Count.ToString());
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t   Erhalten: " + m_ExcelSpaltennamen.Count.ToString());
        FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei {0}: Unerwartete Anzahl von Spalten! Erwartet {1}, Erhalten {2}", m_AktuelleExcelDatei, m_Spalten.Count, m_ExcelSpaltennamen.Count));
        // With history enabled the data status becomes a warning and the message is appended to
        // the history text, whatever the user answers afterwards.
        if (m_fgHistorisierung)
        {
          m_StatusDaten = "Warnung. ";
          m_HistProtokoll.m_DBSpaltenWert += string.Format("Unerwartete Anzahl von Spalten! Erwartet {0}, Erhalten {1}.\r\n", m_Spalten.Count, m_ExcelSpaltennamen.Count);
        }
        // A silent import continues without asking; interactively, only No aborts, and Yes
        // continues with the columns as they are.
        if (!m_fgStillerImport)
        {
          if (MessageBox.Show(string.Format("Die Anzahl der zu Importierenden Spalten ({0}) stimmt nicht mit der Anzahl der Spalten in der Zieltabelle überein ({1}).\r\n\r\nWollen Sie die vorhandenen Daten dennoch importieren?", m_ExcelSpaltennamen.Count, m_Spalten.Count),
            "Excel einlesen",
            MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.No)
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t   Abbruch durch Benutzer!");
            return false;
          }
        }
      }
      bool DatensatzLeer = true;
      bool DatensatzUebernehmen = true;
      // Further down this flag is reused to mean "this missing column was already reported", not
      // for logging row 1.
      bool fgZeile1FieldsmatchGeloggt = false;
      bool fgDatensatzImZielVorhanden = false;
      // Collects the missing columns that were already reported, so each missing column produces
      // one warning or question per call instead of one per row.
      if (m_FehlendeSpaltenIgnorieren != null) m_FehlendeSpaltenIgnorieren = null;
      m_FehlendeSpaltenIgnorieren = new List<string>();
      //ID in DB ermitteln, falls ID gewünscht
      m_MaxID = 0;
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t   ID Spalte: " + m_IDSpalte);
      // The maximum ID is fetched only when an ID column is named, IDs are to be generated and the
      // ID type is Number; otherwise m_MaxID stays 0 and new IDs start at 1.
      if (!string.IsNullOrEmpty(m_IDSpalte) && m_fgIDerzeugen && m_IDArt == IDSpaltenTyp.Number)
      {
        m_MaxID = HoleMaximaleID();
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t   Maximale ID in Zieltabelle: " + m_MaxID.ToString());
      }
      // Next ID handed to SQLErzeugen; with a maximum of 41 in the target table, the first new row
      // gets 42.
      int iNeueID = m_MaxID + 1;
      string sBezeichnung = "";
      //Prüfungen laden
      if (!PruefungenLaden()) return false;

      // Keeps only columns with a non-blank DB column name, in their original order; every later
      // per-row loop, m_Zeilenwerte and the missing-column check see only these.
      List<ImportSpalte> NewList = new List<ImportSpalte>();
      foreach (ImportSpalte I in m_Spalten)
      {
        if (!string.IsNullOrEmpty(I.m_DBSpaltenName.Trim()))
        {
          NewList.Add(I);
        }
      }
      if (m_Spalten != null) m_Spalten = null;
      m_Spalten = new List<ImportSpalte>();
      foreach (ImportSpalte I in NewList)
      {
        m_Spalten.Add(I);
      }
      if (NewList != null)
        NewList = null;

      // Reads forward until iZeile equals m_ExcelZeileDaten - 1, so the next Read in the row loop
      // lands on the data start row: with header row 1 and data row 3, one extra row is skipped
      // and the loop begins at 3. If the header row is at or after the data row, nothing is
      // skipped and data starts right after the header row.
      if (iZeile < m_ExcelZeileDaten - 1)
      {
        while (iZeile < m_ExcelZeileDaten - 1)
        {
          iZeile++;
          m_ExcelDB.Reader.Read();
        }
      }
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t   Datenbeginn ab Zeile: " + m_ExcelZeileDaten.ToString());
      // Each pass handles one sheet row; the loop ends when Read reports no further row.
      while (m_ExcelDB.Reader.Read())
      {
        iZeile++;
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  ------\t-- Aktuelle Excel Zeile: " + iZeile.ToString());
        //Spaltenwerte zurücksetzen
        foreach (ImportSpalte sp in m_Spalten)
        {
          // Values and found flags are cleared so nothing leaks from the previous row; a column
          // absent from the sheet keeps the empty string.
          sp.m_Spaltenwert = "";
          sp.m_fgSpalteGefunden = false;
        }
        // These per-row flags start fresh; the target-exists flag can only become true when the
        // label column is among the sheet's columns.
        fgDatensatzImZielVorhanden = false;
        DatensatzUebernehmen = true;
        //Zeilenwerte zurücksetzen
        if (m_Zeilenwerte != null) m_Zeilenwerte = null;
        // Filled after all cells are processed, in m_Spalten order, and used for the empty-row
        // test.
        m_Zeilenwerte = new List<string>();
        //Dokumenten-Datensätze instanzieren
        if (m_DokuDatensaetze != null) m_DokuDatensaetze = null;
        // One DokuDatensatz is created per template for each row; its fields still contain ^Name$
        // placeholders that are filled cell by cell below.
        m_DokuDatensaetze = new List<DokuDatensatz>();
        //Templates als Patzhalter in die Datensätze einfügen
        foreach (DokuVorlage vl in m_DokuVorlagen)
        {
          // The prefix is stored on the template itself, so it is generated once and shared by
          // every later row of that template; the stored file name becomes prefix plus original
          // file name.
          if (string.IsNullOrEmpty(vl.m_DateiPraefix))
            vl.m_DateiPraefix = System.Guid.NewGuid().ToString();
          m_DokuDatensaetze.Add(new DokuDatensatz(vl.m_ExcelspalteDateiname,
                                                  vl.m_Ordner,
                                                  vl.m_Bezeichnung,
                                                  vl.m_DateiPraefix,
                                                  "",
                                                  vl.m_ErstelltAm,
                                                  vl.m_ErfasstAm,
                                                  vl.m_ErfasstVon,
                                                  vl.m_Bemerkung,
                                                  "",
                                                  vl.m_UDVVerweis,
                                                  vl.m_UDVSchluesselFeld,
                                                  vl.m_UDVSchluesselWert,
                                                  vl.m_ObjektBezeichner,
                                                  vl.m_UDVTabId,
                                                  vl.m_UDVBezeichnerPfad,
                                                  DateTime.Now.ToShortDateString()));
        }
        //Prüfungsergebnisse zurücksetzen
        foreach (Pruefung p in m_Pruefungen)
        {
          // Each row's check string is rebuilt from the template, and the check counts as failed
          // until the result comparison further down finds a match.
          p.m_ExcelSpalten = p.m_ExcelSpaltenVorlage;
          p.m_fgFehlgeschlagenAktuell = true;
        }
        //Ersetzungen durchführen
        for (int i = 0; i < m_ExcelDB.Reader.FieldCount; i++)
        {
          // Safe indexing, because the header list was built from the same FieldCount.
          string sName = m_ExcelSpaltennamen[i];
          //Spaltenwert holen
          string spw = m_ExcelDB.Reader[i].ToString();
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information,
            string.Format("        \t   Spaltenname: {0}, Wert vor Ersetzung: {1}", sName, spw));

          //Ersetzungen
          foreach (ImportSpalte s in m_Spalten)
          {
            // Replacement rules apply to every configured column whose Excel name matches after
            // StringBereinigen on both sides, and to each rule for its DB column in list order, so
            // a later rule sees the output of an earlier one.
            if (StringBereinigen(sName) == StringBereinigen(s.m_ExcelSpaltenName))
            {
              foreach (ImportErsetzung r in m_Ersetzungen)
              {
                if (r.m_DBSpaltenName == s.m_DBSpaltenName)
                {
                  // Whole-field rules replace the entire value only on a full match; partial rules
                  // replace every occurrence of the Excel text, case-sensitively, anywhere in the
                  // value.
                  if (r.m_KomplettesFeld)
                  {
                    if (r.m_SchreibweiseIgnorieren)
                    {
                      // Case and surrounding blanks are ignored here: a cell " ja" matches a rule
                      // value "JA" and is replaced by the DB value.
                      if (r.m_ExcelWert.ToUpper().Trim() == spw.ToUpper().Trim())
                      {
                        spw = r.m_DBWert;
                      }
                    }
                    else
                    {
                      if (r.m_ExcelWert == spw)
                      {
                        spw = r.m_DBWert;
                      }
                    }
                  }
                  else
                  {
                    //ersetze nur Teile des Feldes
                    spw = spw.Replace(r.m_ExcelWert, r.m_DBWert);
                  }
                }
              }
            }
          }
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information,
            string.Format("        \t   Spaltenname: {0}, Wert nach Ersetzung: {1}", sName, spw));

          //Doku-Ersetzungen
          if (m_fgDokuImport)
          {
            foreach (DokuDatensatz DSD in m_DokuDatensaetze)
            {
              // The file-name field receives the value after the normal replacements, but without
              // the date formatting and document replacements that the other document fields get.
              DSD.m_ExcelspalteDateiname = DSD.m_ExcelspalteDateiname.Replace("^" + sName + "$", spw);
              //Doku-Spaltenwert holen
              string sDokuspw = spw;
              // Date columns are formatted as day.month.year, and Datetime columns additionally
              // get the time, but only if DateTimeAusString returns something other than
              // DateTime.MinValue; otherwise the raw text is kept.
              foreach (ImportSpalte iSp in m_Spalten)
              {
                if (StringBereinigen(sName) == StringBereinigen(iSp.m_ExcelSpaltenName))
                {
                  if (iSp.m_DBSpaltenTyp == ImportSpaltenTyp.Date)
                  {
                    DateTime datum = DateTimeAusString(sDokuspw);
                    if (datum != DateTime.MinValue)
                    {
                      sDokuspw = datum.ToString("dd.MM.yyyy");
                    }
                  }
                  if (iSp.m_DBSpaltenTyp == ImportSpaltenTyp.Datetime)
                  {
                    DateTime datum = DateTimeAusString(sDokuspw);
                    if (datum != DateTime.MinValue)
                    {
                      sDokuspw = datum.ToString("dd.MM.yyyy HH:mm:ss");
                    }
                  }
                }
              }
              //Doku-Ersetzungen durchführen
              foreach (DokuErsetzung de in m_DokuErsetzungen)
              {
                // Document replacements match the column by exact name, not through
                // StringBereinigen; a partial replacement also trims the result.
                if (de.m_ExcelSpalte == sName)
                {
                  if (de.m_KomplettesFeld)
                  {
                    if (de.m_ExcelWertEin == sDokuspw)
                    {
                      sDokuspw = de.m_ExcelWertAus;
                    }
                  }
                  else
                  { 
                    //ersetze nur Teile des Feldes
                    sDokuspw = sDokuspw.Replace(de.m_ExcelWertEin, de.m_ExcelWertAus).Trim();

                  }
                }
              }
              // Only this cell's ^Name$ placeholder is filled here; placeholders of columns that
              // do not appear in the sheet remain as literal text in the fields.
              DSD.m_Ordner = DSD.m_Ordner.Replace("^" + sName + "$", sDokuspw);
              DSD.m_Bezeichnung = DSD.m_Bezeichnung.Replace("^" + sName + "$", sDokuspw);
              DSD.m_ErstelltAm = DSD.m_ErstelltAm.Replace("^" + sName + "$", sDokuspw);
              DSD.m_ErfasstAm = DSD.m_ErfasstAm.Replace("^" + sName + "$", sDokuspw);
              DSD.m_ErfasstVon = DSD.m_ErfasstVon.Replace("^" + sName + "$", sDokuspw);
              DSD.m_Bemerkung = DSD.m_Bemerkung.Replace("^" + sName + "$", sDokuspw);              
              DSD.m_UDVVerweis = DSD.m_UDVVerweis.Replace("^" + sName + "$", sDokuspw);
              DSD.m_UDVSchluesselFeld = DSD.m_UDVSchluesselFeld.Replace("^" + sName + "$", sDokuspw);
              DSD.m_UDVSchluesselWert = DSD.m_UDVSchluesselWert.Replace("^" + sName + "$", sDokuspw);
              DSD.m_ObjektBezeichner = DSD.m_ObjektBezeichner.Replace("^" + sName + "$", sDokuspw);
              DSD.m_UDVTabId = DSD.m_UDVTabId.Replace("^" + sName + "$", sDokuspw);
              DSD.m_UDVBezeichnerPfad = DSD.m_UDVBezeichnerPfad.Replace("^" + sName + "$", sDokuspw);
            }
          }

          //Spaltenwert bestimmen
          foreach (ImportSpalte spi in m_Spalten)
          {
            // Only the first configured column matching this Excel name gets the value and is
            // marked found; because of the break, a second column mapped to the same Excel name
            // keeps an empty value and is reported as missing.
            if (StringBereinigen(sName) == StringBereinigen(spi.m_ExcelSpaltenName))
            {
              spi.m_fgSpalteGefunden = true;
              // For the label column the value is looked up in the target. In update mode with
              // deletion it is protected from deletion; with neither update nor deletion it is
              // collected with its row number for output; the other combinations record nothing.
              if (spi.m_DBSpaltenName == m_BezeichnungSpalte)
              {
                m_BezeichnungTyp = spi.m_DBSpaltenTyp;
                sBezeichnung = spw;
                fgDatensatzImZielVorhanden = DatensatzImZielVorhanden(sBezeichnung);
                if (fgDatensatzImZielVorhanden)
                {
                  if (m_fgBezeichnungUpdate)
                  {
                    if (m_fgLoeschen)
                      //Nicht löschen
                      m_BezeichnungenNichtLoeschen.Add(sBezeichnung);
                  }
                  else
                  {
                    if (!m_fgLoeschen)
                      //Ausgeben
                      m_BezeichnungenAusgeben.Add(new VorhandenerDS(sBezeichnung, iZeile));
                  }
                }
              }
              // The stored value carries the normal replacements only; document formatting and
              // document replacements affect just the document fields.
              spi.m_Spaltenwert = spw;
              break;
            }
          }
          //PRUEF: Excelwert mit Prüfungswert belegen
          foreach (Pruefung p in m_Pruefungen)
          {
            // The check placeholders are ^Name without a closing $. A column name that is a prefix
            // of another, for example A and AB, leaves the longer placeholder untouched.
            if (p.m_fgTrim)
              p.m_ExcelSpalten = PruefPlatzhalterErsetzen(p.m_ExcelSpalten, sName, spw.Trim());
            else
              p.m_ExcelSpalten = PruefPlatzhalterErsetzen(p.m_ExcelSpalten, sName, spw);
          }
        }
        // Runs once all cells of the row are processed, so m_fgSpalteGefunden reflects the whole
        // row.
        foreach (ImportSpalte sp in m_Spalten)
        {
          //Datensatz in Zeile speichern
          m_Zeilenwerte.Add(sp.m_Spaltenwert);
          //Fehlende Spalten suchen
          if (!sp.m_fgSpalteGefunden)
          {
            // Reset for each missing column; it becomes true when this column is already in the
            // list of reported columns.
            fgZeile1FieldsmatchGeloggt = false;
            foreach (string sS in m_FehlendeSpaltenIgnorieren)
            {
              if (sp.m_ExcelSpaltenName == sS)
              {
                fgZeile1FieldsmatchGeloggt = true;
                break;
              }
            }
            if (!fgZeile1FieldsmatchGeloggt)
            {
              if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Warnung,
                  "        \t   Folgende Spalte konnte nicht im Excel-Sheet gefunden werden: "
                  + sp.m_ExcelSpaltenName);
              FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei {0}: Folgende Spalte konnte nicht im Excel-Sheet gefunden werden: {1}",
                m_AktuelleExcelDatei, sp.m_ExcelSpaltenName));
              if (m_fgHistorisierung)
              {
                m_StatusDaten = "Warnung. ";
                m_HistProtokoll.m_DBSpaltenWert += string.Format("Folgende Spalte konnte nicht im Excel-Sheet gefunden werden: {0}.\r\n", sp.m_ExcelSpaltenName);
              }
              // Whether the user confirms interactively or the import is silent, the column is
              // added to the ignore list so later rows skip the report.
              if (!m_fgStillerImport)
              {
                if (MessageBox.Show(string.Format("Folgende Spalte konnte nicht im Excel-Sheet gefunden werden:\r\n{0}.\r\n\r\nWollen Sie die vorhandenen Daten dennoch importieren?", sp.m_ExcelSpaltenName), "Excel einlesen",
                  MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                  if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t   Abbruch durch Benutzer!");
                  return false;
                }
                else
                {
                  //Spaltenname merken, um sie bei den nachfolgenden Datensätzen in der Datei nicht erneut zu melden.
                  m_FehlendeSpaltenIgnorieren.Add(sp.m_ExcelSpaltenName);
                }
              }
              else
              {
                //Spaltenname merken, um sie bei den nachfolgenden Datensätzen in der Datei nicht erneut zu melden.
                m_FehlendeSpaltenIgnorieren.Add(sp.m_ExcelSpaltenName);
              }
            }
          }
        }
        // A row counts as empty when all mapped values are blank after trimming; such rows are
        // logged as a warning and produce no SQL.
        DatensatzLeer = true;
        foreach (string s in m_Zeilenwerte)
        {
          if (!string.IsNullOrEmpty(s.Trim())) DatensatzLeer = false;
        }
        string sBisherigerDateiname = "";
        if (!DatensatzLeer)
        {
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  ------\t-- AKTUELLER DATENSATZ --");
          foreach (string s in m_Zeilenwerte)
          {
            sBisherigerDateiname = sBisherigerDateiname + s + ";";
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t   " + s);
          }
        }
        else
        {
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("  ------\t-- LEERER DATENSATZ IN ZEILE {0} --", iZeile));
        }
        // Columns marked m_fgNichtLeer reuse the empty flag to skip the whole row; every blank
        // required column is reported, not just the first.
        if (!DatensatzLeer)
        {
          foreach (ImportSpalte sp in m_Spalten)
          {
            if (sp.m_fgNichtLeer && string.IsNullOrEmpty(sp.m_Spaltenwert.Trim()))
            {
              //Spaltenwert darf nicht leer sein, daher Update ignorieren
              DatensatzLeer = true;
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t   Leeren Spaltenwert gefunden!");
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t   Der Datensatz konnte nicht importiert werden!");
              FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei {0}, Excel-Zeile {1}: Leeren Spaltenwert gefunden! Spalte: {2}.", m_AktuelleExcelDatei, iZeile, sp.m_ExcelSpaltenName));
              FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei {0}, Excel-Zeile {1}: Der aktuelle Datensatz konnte nicht importiert werden!", m_AktuelleExcelDatei, iZeile));
              if (m_fgHistorisierung)
              {
                m_StatusDaten = "Warnung. ";
                m_HistProtokoll.m_DBSpaltenWert += string.Format("Excel-Zeile {0}: Leeren Spaltenwert gefunden! Spalte: {1}.\r\n", iZeile, sp.m_ExcelSpaltenName);
                m_HistProtokoll.m_DBSpaltenWert += string.Format("Excel-Zeile {0}: Der aktuelle Datensatz konnte nicht importiert werden!\r\n", iZeile);
              }
            }
          }
        }
        // From here on only rows with content and all required values are processed.
        if (!DatensatzLeer)//Leere Datensätze ignorieren
        {
          if (m_fgDokuImport)
          {
            foreach (DokuDatensatz ds in m_DokuDatensaetze)
            {
              try
              {
                // The file column is reduced to its bare file name and matched by exact,
                // case-sensitive name against m_ImportDateien; the first match becomes the source
                // path. m_DateiName is set even without a match, so later messages can show the
                // file name.
                if (!string.IsNullOrEmpty(ds.m_ExcelspalteDateiname.Trim()))
                {
                  FileInfo finfo = new FileInfo(ds.m_ExcelspalteDateiname);
                  foreach (string f in m_ImportDateien)
                  {
                    if (new FileInfo(f).Name == finfo.Name)
                    {
                      ds.m_DateiPfadOri = f;
                      break;
                    }
                  }
                  ds.m_DateiName = ds.m_DateiPraefix + finfo.Name;
                }
              }
              catch (Exception e)
              {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "  DOKU: \t   Fuer den aktuellen Datensatz konnte kein Dokumentenpfad ermittelt werden!");
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "  DOKU: \t   Datei: " + ds.m_ExcelspalteDateiname);
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "  DOKU: \t   Ausgeloeste Ausnahme:\r\n" + e.ToString());
                FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei {0}, Excel-Zeile {1}: Folgender Dokumentenpfad konnte nicht ermittelt werden: {2}", m_AktuelleExcelDatei, iZeile, ds.m_ExcelspalteDateiname));
                if (m_fgHistorisierung)
                {
                  m_StatusDaten = "Warnung. ";
                  m_HistProtokoll.m_DBSpaltenWert += string.Format("Excel-Zeile {0}: Folgender Dokumentenpfad konnte nicht ermittelt werden: {1}.\r\n", iZeile, ds.m_ExcelspalteDateiname);
                }
              }
            }
          }
          //Prüfungen ausführen
          //SQL gegen Zieldatenbank
          foreach (Pruefung p in m_Pruefungen)
          {
            // The check passes when the substituted string equals one of p.m_SQLErgebnisse
            // exactly; for example a template "^A;^B" with A = 1 and B = x passes only if "1;x" is
            // among the results.
            foreach (string s in p.m_SQLErgebnisse)
            {
              if (s == p.m_ExcelSpalten)
              {
                p.m_fgFehlgeschlagenAktuell = false;
                break;
              }
            }
            if (p.m_fgFehlgeschlagenAktuell)
            {
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "  PRUEF:\t   Pruefung fehlgeschlagen!");
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "  PRUEF:\t   Pruefungsname: " + p.m_Name);
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "  PRUEF:\t   Zeichenkette: " + p.m_ExcelSpalten);
              FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei {0}, Excel-Zeile {1}: Pruefung fehlgeschlagen! Pruefungsname: {2}, Zeichenkette: {3}",
                m_AktuelleExcelDatei, iZeile, p.m_Name, p.m_ExcelSpalten));
              if (m_fgHistorisierung)
              {
                m_StatusDaten = "Warnung. ";
                m_HistProtokoll.m_DBSpaltenWert += string.Format("Excel-Zeile {0}: Pruefung fehlgeschlagen! Pruefungsname: {1}, Zeichenkette: {2}.\r\n", iZeile, p.m_Name, p.m_ExcelSpalten);
              }
              // The user's answer overwrites p.m_FehlerVerhalten, so each check asks at most once
              // per run and later failures follow the chosen behaviour; Cancel ends the call with
              // false, and a silent import takes the row over.
              if (p.m_FehlerVerhalten == PruefungFehlerVerhalten.Benutzer)
              {
                if (!m_fgStillerImport)
                {
                  DialogResult r = MessageBox.Show(string.Format("Es existieren Datensätze, welche die Prüfung {0} nicht bestanden haben.\r\nMöchten Sie diese Datensätze dennoch importieren?", p.m_Name),
                    "Prüfungen",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                  if (r == DialogResult.Yes)
                  {
                    p.m_FehlerVerhalten = PruefungFehlerVerhalten.DatensatzUebernehmen;
                  }
                  else if (r == DialogResult.No)
                  {
                    p.m_FehlerVerhalten = PruefungFehlerVerhalten.DatensatzVerwerfen;
                  }
                  else if (r == DialogResult.Cancel)
                  {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t   Abbruch durch Benutzer!");
                    return false;
                  }
                }
                else
                {
                  p.m_FehlerVerhalten = PruefungFehlerVerhalten.DatensatzUebernehmen;
                }
              }
              // This flag is never reset per row, so it records that the check failed at least
              // once in this call.
              p.m_fgFehlgeschlagen = true;
              // Only the discard behaviour rejects the row; a failed check with the take-over
              // behaviour just leaves a warning.
              if (p.m_FehlerVerhalten == PruefungFehlerVerhalten.DatensatzVerwerfen)
              {
                DatensatzUebernehmen = false;
              }
            }
          }
          //ist der Datensatz in Ordnung ...
          if (DatensatzUebernehmen || fgDatensatzImZielVorhanden)
          {
            if (m_fgDokuImport)
            {
              foreach (DokuDatensatz ds in m_DokuDatensaetze)
              {
                string sDateiZielpfad = "";
                // A document is queued, with its SQL and its source and target pair, only when the
                // source file exists and the document folder exists.
                if (File.Exists(ds.m_DateiPfadOri) && Directory.Exists(m_FormHaupt.m_DokuVwgOrdner))
                {
                  if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  DOKU: \t   Quelldatei: " + ds.m_DateiPfadOri);
                  SQLErzeugenDokuimport(ds);
                  sDateiZielpfad = Path.Combine(m_FormHaupt.m_DokuVwgOrdner, ds.m_DateiName);
                  if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  DOKU: \t   Zieldatei: " + sDateiZielpfad);
                  m_DokuDateien.Add(new DokuDatei(ds.m_DateiPfadOri, sDateiZielpfad));
                }
                else
                {
                  // In this branch the target path is still empty, so whenever a file name was
                  // given, the target-path error is reported too, also when the source exists and
                  // only the folder is missing.
                  if (!string.IsNullOrEmpty(ds.m_ExcelspalteDateiname.Trim()))
                  {
                    if (!File.Exists(ds.m_DateiPfadOri))
                    {
                      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "DOKU: \t   Quelldatei existiert nicht: " + ds.m_DateiName.Replace(ds.m_DateiPraefix, ""));
                      if (!string.IsNullOrEmpty(ds.m_DateiPfadOri.Trim()))
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "DOKU: \t   Pfad: " + ds.m_DateiPfadOri);
                      FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei {0}, Excel-Zeile {1}: Dokumenten-Quelldatei existiert nicht: {2}", m_AktuelleExcelDatei, iZeile, ds.m_DateiName.Replace(ds.m_DateiPraefix, "")));
                      if (!string.IsNullOrEmpty(ds.m_DateiPfadOri.Trim()))
                      {
                        FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei {0}, Excel-Zeile {1}: Pfad: {2}", m_AktuelleExcelDatei, iZeile, ds.m_DateiPfadOri));
                      }
                      if (m_fgHistorisierung)
                      {
                        m_StatusDaten = "Warnung. ";
                        m_HistProtokoll.m_DBSpaltenWert += string.Format("Excel-Zeile {0}: Dokumenten-Quelldatei existiert nicht: {1}.\r\n", iZeile, ds.m_DateiName.Replace(ds.m_DateiPraefix, ""));
                      }
                    }
                    if (string.IsNullOrEmpty(sDateiZielpfad.Trim()))
                    {
                      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "DOKU: \t   Zieldatei konnte nicht ermittelt werden!");
                      FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei {0}, Excel-Zeile {1}: Dokumenten-Zieldatei konnte nicht ermittelt werden!", m_AktuelleExcelDatei, iZeile));
                      if (m_fgHistorisierung)
                      {
                        m_StatusDaten = "Warnung. ";
                        m_HistProtokoll.m_DBSpaltenWert += string.Format("Excel-Zeile {0}: Dokumenten-Zieldatei konnte nicht ermittelt werden!\r\n", iZeile);
                      }
                    }
                  }
                }
              }
            }

            //Vorhandene Datensätze nur bei Update oder Löschen verarbeiten
            if (!fgDatensatzImZielVorhanden || (fgDatensatzImZielVorhanden && m_fgBezeichnungUpdate) || (fgDatensatzImZielVorhanden && m_fgLoeschen))
            {
              // The first argument is true only for a row already in the target while update mode
              // is on.
              if (!SQLErzeugen(fgDatensatzImZielVorhanden && m_fgBezeichnungUpdate, iNeueID, iZeile, sBezeichnung))
              {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "SQL:  \t   Erzeugen des Insert SQL fehlgeschlagen! Excel Zeile: " + iZeile.ToString());
                FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei {0}, Excel-Zeile {1}: Erzeugen des Insert SQL fehlgeschlagen!", m_AktuelleExcelDatei, iZeile));
                if (m_fgHistorisierung)
                {
                  m_StatusDaten = "Fehler. ";
                  m_HistProtokoll.m_DBSpaltenWert += string.Format("Excel-Zeile {0}: Erzeugen des Insert SQL fehlgeschlagen!\r\n", iZeile);
                }
              }
              // The ID advances for new rows and for existing rows in delete mode; with iNeueID at
              // 42, an inserted row moves it to 43, while a pure update keeps 42 for the next row.
              if (!fgDatensatzImZielVorhanden || (fgDatensatzImZielVorhanden && m_fgLoeschen))
              {
                iNeueID += 1;
              }
            }
          }
          else
          {
            // Reached only for a new row that a check with the discard behaviour rejected.
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "  IMP:  \t   Der aktuelle Datensatz konnte nicht importiert werden!");
            FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei {0}, Excel-Zeile {1}: Der aktuelle Datensatz konnte nicht importiert werden!", m_AktuelleExcelDatei, iZeile));
            if (m_fgHistorisierung)
            {
              m_StatusDaten = "Warnung. ";
              m_HistProtokoll.m_DBSpaltenWert += string.Format("Excel-Zeile {0}: Der aktuelle Datensatz konnte nicht importiert werden!\r\n", iZeile);
            }
          }
        }
      }
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t   Gesamtzahl Excel Zeilen:   " + iZeile.ToString());
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t   Beginn der Daten ab Zeile: " + m_ExcelZeileDaten.ToString());

      //Anschließend Datensätze löschen
      if (m_fgLoeschen && m_AnzUpdates > 0)
      {
        // Runs after the last row, so every label collected as not-to-be-deleted is known by then.
        DeleteSQLErzeugen();
      }
      
      // The reader is closed once all rows have been processed.
      m_ExcelDB.Reader.Close();
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  ENDE: \t-- DATEN AUS EXCEL LESEN --");
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  ------\t---------------------------");
      return true;
    }

    /// <summary>
    /// Ersetzt ^Name im Text, außer wenn an der Stelle ein längerer Spaltenname steht
    /// </summary>
    private string PruefPlatzhalterErsetzen(string sText, string sName, string sWert)
    {
      // The check placeholder has no end marker, so the text after it is examined for longer
      // column names before each replacement.
      string sPlatzhalter = "^" + sName;
      int iPos = sText.IndexOf(sPlatzhalter, StringComparison.Ordinal);
      while (iPos >= 0)
      {
        int iStart = iPos;
        // Looks for any header name longer than sName that begins right after the caret; for names
        // A and AB in "^AB=^A", the occurrence at 0 is recognised as ^AB and skipped, while the
        // one at 4 has only one character left and is replaced.
        bool fgLaenger = m_ExcelSpaltennamen.Any(n => n.Length > sName.Length
          && sText.Length - iStart - 1 >= n.Length
          && string.CompareOrdinal(sText, iStart + 1, n, 0, n.Length) == 0);
        if (fgLaenger)
        {
          // The skipped occurrence stays in the text for the call with the longer column's name.
          iPos = sText.IndexOf(sPlatzhalter, iPos + sPlatzhalter.Length, StringComparison.Ordinal);
        }
        else
        {
          sText = sText.Substring(0, iPos) + sWert + sText.Substring(iPos + sPlatzhalter.Length);
          // The search resumes after the inserted value, so a value that itself contains ^Name is
          // never substituted again.
          iPos = sText.IndexOf(sPlatzhalter, iPos + sWert.Length, StringComparison.Ordinal);
        }
      }
      return sText;
    }
    #endregion
  }
}
