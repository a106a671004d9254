/*
 * Document maintenance for the objects and table records chosen in the main window's grid. Per
 * object it reads document rows from T_Dokumente, asks the user once what to do with them, copies
 * the files into a folder tree built from each object's identifier path, and deletes the database
 * rows and files. The four public entry points share one pattern: check the grid selection, find
 * the "Id" column, show a progress bar, run the lookup helpers for each selected Id, and merge
 * their per-Id results into the "...Gesamt" lists. They then write the output, close the
 * connections and open the log. A separate helper resolves a raw key to its "WERT" value through
 * an in-memory filter on a query result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace QuataNia
{
  public partial class BezeichnerFunktionen
  {
    /// <summary>
    /// Runs SQL into a DataTable and returns the WERT column of the single row whose SCHLUESSEL
    /// equals RohWert. If the query fails, no row matches or several rows match, it logs the
    /// problem and returns RohWert unchanged. Id only labels the log entries.
    /// </summary>
    private string HoleReferenzWert(string RohWert, string SQL, 
      string Id)
    {
      // Starts as the raw value, so every failure path below falls through to returning the input.
      string s_ReferenzWert = RohWert;

      System.Data.Common.DbDataAdapter DbDataAdapter;
      DbDataAdapter = this.m_DB.m_DbFactory.CreateDataAdapter();

      // The adapter is built from the factory of m_DB, so the same code works with whatever
      // provider that factory creates; the connection is the shared m_DB.Verbindung and is not
      // closed here.
      DbDataAdapter = this.m_DB.m_DbFactory.CreateDataAdapter();
      DbDataAdapter.SelectCommand = this.m_DB.m_DbFactory.CreateCommand();
      DbDataAdapter.SelectCommand.CommandText = SQL;
      DbDataAdapter.SelectCommand.Connection = this.m_DB.Verbindung;

      System.Data.DataTable rcDataTable = new System.Data.DataTable("Tabelle");

      try
      {
        // FillSchema runs before Fill so the table gets the column names and types of the source.
        // The WERT search and the SCHLUESSEL filter below depend on those column names.
        DbDataAdapter.FillSchema(rcDataTable, SchemaType.Source);
        DbDataAdapter.Fill(rcDataTable);
      }
      catch (OutOfMemoryException exc)
      {
        // The out-of-memory case gets its own short entry before the full exception text; either
        // way execution continues with whatever the table holds.
        if (this.m_Log != null)
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
             "      \t  Zu wenig Speicher!");

        if (this.m_Log != null)
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
            "      \t  " + 
            Id +
            ":\t" +
            "Ausnahme:\r\n\r\n" + exc.ToString() + "\r\n");
      }
      catch (Exception exc)
      {

        // Any other load failure is logged with the raw value that was being resolved. The method
        // carries on, so an empty table later leads to the "no single match" warning.
        if (this.m_Log != null)
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
            "      \t  " + 
            Id +
            ":\t" +
            "Fehler beim Holen des Referenzwertes! Rohwert: " +
            RohWert);

        if (this.m_Log != null)
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
            "      \t  " + 
            Id +
            ":\t" +
            "Ausnahme:\r\n\r\n" + exc.ToString() + "\r\n");
      }

      // Referenznummerfeld finden
      int i_Referenzfeld = -1;
      // Case- and whitespace-insensitive search for the WERT column. With duplicate matches the
      // last one wins, and without a match the index stays -1.
      for (int i_Feld = 0; i_Feld < rcDataTable.Columns.Count; i_Feld++)
      {
        if (rcDataTable.Columns[i_Feld].ColumnName.ToUpper().Trim() == "WERT")
        {
          i_Referenzfeld = i_Feld;
        }
      }

      // Filter aufbauen
      string s_Filter = "";

      // An empty or null raw value must also match rows whose key is NULL. For example, "" gives
      // "(SCHLUESSEL IN('') OR SCHLUESSEL IS NULL)".
      if (string.IsNullOrEmpty(RohWert))
      {
        s_Filter = "(SCHLUESSEL IN('" + RohWert + "') OR SCHLUESSEL IS NULL)";
      }
      else
      {
        // Single quotes are doubled so the value stays one DataTable filter literal: O'Brien
        // becomes SCHLUESSEL IN ('O''Brien').
        s_Filter = "SCHLUESSEL IN ('" + RohWert.Replace("'", "''") + "')";
      }

      DataRow[] rcReferenzWerte = null;
      try
      {
        // DataTable.Select throws if the filter refers to a column the result lacks, for example
        // when no SCHLUESSEL column came back; that case is logged and leaves the array null.
        rcReferenzWerte = rcDataTable.Select(s_Filter);
      }
      catch (Exception exc)
      {
        if (this.m_Log != null)
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
            "      \t  " + 
            Id +
            ":\t" +
            "Ausnahme:\r\n\r\n" + exc.ToString() + "\r\n");
      }

      if (rcReferenzWerte != null)
      {
        // Only an unambiguous match is used. Zero rows or two or more rows both log a warning and
        // keep the raw value.
        if (rcReferenzWerte.Length == 1)
        {
          // The value is read by the column position found above and converted with ToString, so a
          // DBNull becomes an empty string.
          s_ReferenzWert = rcReferenzWerte[0].ItemArray[i_Referenzfeld].ToString();
        }
        else
        {
          if (this.m_Log != null)
            this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung,
              "        \t  " + 
              Id +
              ":\t" +
              "Fehler beim Holen des Refernezwertes! Rohwert: " +
              RohWert);
        }
      }
      else
      {
        if (this.m_Log != null)
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung,
            "        \t  " +
            Id +
            ":\t" +
            "Fehler beim Holen des Refernezwertes! Rohwert: " +
            RohWert);
      }


      // The table and adapter are released here, once the single value has been taken out of them.
      rcDataTable.Clear();
      rcDataTable = null;
      DbDataAdapter.Dispose();

      return s_ReferenzWert;
    }

    /// <summary>
    /// Loads the documents of every entry in m_UDVObjekte. On the first object after documents turn
    /// up, it asks the user once whether to save and delete, delete only, or do neither, and
    /// records the answer in m_fgDokumenteSpeichern and m_fgDokumenteLoeschen. Returns false only
    /// when a document query fails.
    /// </summary>
    private bool DokumenteErmitteln()
    {
      // Ensures the Yes/No/Cancel question is shown at most once per call, however many objects
      // have documents.
      bool fgHatGefragt = false;

      foreach (UDVObjekt udvObj in m_UDVObjekte)
      {
        // HoleDokuDaten sets m_fgDokumenteVorhanden as soon as one object has document rows, which
        // is what the question below depends on.
        if (!HoleDokuDaten(udvObj))
        {
          return false;
        }

        // In save-only mode no question is asked; saving is forced on and the delete flag is left
        // as it is.
        if (m_fgNurSpeichern)
        {
          m_fgDokumenteSpeichern = true;
        }
        else if (m_fgDokumenteVorhanden & !fgHatGefragt)
        {
          DialogResult rcFrage =
            MessageBox.Show(
            "Es befinden sich Dokumente in der Struktur!\r\n" +
            "Was möchten Sie mit den Dokumenten tun?\r\n\r\n" +
            "Speichern und löschen (Ja)\r\n" +
            "Nur löschen (Nein)\r\n" +
            "Weder speichern noch löschen (Abbrechen)",
            "Dokumente",
            MessageBoxButtons.YesNoCancel,
            MessageBoxIcon.Question,
            MessageBoxDefaultButton.Button1);

          // Yes means save and delete, No means delete without saving, and Cancel or closing the
          // box means neither.
          if (rcFrage == DialogResult.Yes)
          {
            m_fgDokumenteSpeichern = true;
            m_fgDokumenteLoeschen = true;
          }
          else if (rcFrage == DialogResult.No)
          {
            m_fgDokumenteSpeichern = false;
            m_fgDokumenteLoeschen = true;
          }
          else
          {
            m_fgDokumenteSpeichern = false;
            m_fgDokumenteLoeschen = false;
          }

          fgHatGefragt = true;
        }

        // Once the user has chosen neither saving nor deleting, the remaining objects are not
        // queried, because their document lists would never be used.
        if (m_fgDokumenteVorhanden & fgHatGefragt)
        {
          if (!m_fgDokumenteSpeichern & !m_fgDokumenteLoeschen)
          {
            break;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Queries T_Dokumente for the distinct (DokuId, DateiName) pairs stored under this object's
    /// identifier path and appends them to udvObj.m_Dokumente. It returns false only if the query
    /// fails; no rows is a warning and counts as success.
    /// </summary>
    private bool HoleDokuDaten(UDVObjekt udvObj)
    {
      // A null path is treated as empty, and single quotes are doubled so the path stays one SQL
      // string literal.
      string SQL = String.Format(
      @"
SELECT DISTINCT
  DokuId,
  DateiName
FROM
  T_Dokumente
WHERE
  UDVBezeichnerPfad = '{0}'
", (udvObj.m_BezeichnerPfad ?? "").Replace("'", "''"));

      // Both the failure and the no-rows branch close the shared m_DBDoku reader, so the next
      // query on it can open a new one.
      if (!m_DBDoku.SQLAbfrage(SQL))
      {
        if (this.m_Log != null)
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
            string.Format("      \t  Fehler beim Ausfuehren des SQL:\r\n\r\n{0}\r\n", SQL));

        m_DBDoku.Reader.Close();
        return false;
      }

      if (!m_DBDoku.Reader.HasRows)
      {
        if (this.m_Log != null)
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung,
            string.Format("      \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", SQL));

        m_DBDoku.Reader.Close();
        return true;
      }

      // Set on the shared object state and not reset here, so it stays true for the later objects
      // processed by DokumenteErmitteln.
      m_fgDokumenteVorhanden = true;

      while (m_DBDoku.Reader.Read())
      {
        string s_DokuId = m_DBDoku.Reader["DokuId"].ToString();
        string s_DateiName = m_DBDoku.Reader["DateiName"].ToString();

        // Rows are appended, so a second call for the same object adds its documents again.
        udvObj.m_Dokumente.Add(new UDVDokument(s_DokuId, s_DateiName));
      }

      m_DBDoku.Reader.Close();
      return true;
    }

    /// <summary>
    /// Asks for a target folder and copies each object's documents into a subfolder chain taken
    /// from its identifier path. It returns true only if every copy succeeded. Cancelling the
    /// dialog or picking a blank path returns false without copying anything. The first failed
    /// directory, lookup or copy stops the whole run, and files already copied stay in place.
    /// </summary>
    private bool DokumenteSpeichern()
    {
      using (FolderBrowserDialog rcFolder = new FolderBrowserDialog()) 
      {
        if (rcFolder.ShowDialog() == DialogResult.OK)
        {
          if(!string.IsNullOrWhiteSpace(rcFolder.SelectedPath))
          {
            foreach (UDVObjekt udvObj in m_UDVObjekte)
            {
              // The identifier path is split at '>' and each part becomes one folder level. For
              // example, "[Anlage] > [Teil:1]" under C:\Out gives C:\Out\Anlage\Teil1.
              string[] DerPfad = udvObj.m_BezeichnerPfad.Split('>');
              string s_PfadOrdner = rcFolder.SelectedPath;

              foreach (string DasObjekt in DerPfad)
              {
                // Brackets are removed and each part is trimmed before it becomes a folder name.
                string d = DasObjekt.Trim();
                d = d.Replace("[", "");
                d = d.Replace("]", "");

                // Path separators are stripped so one path part cannot create extra folder levels.
                d = d.Replace("\\", "");
                d = d.Replace("/", "");

                // Removes further characters that Windows does not allow in file or folder names;
                // '>' needs no handling because the split already consumed it.
                d = d.Replace(":", "");
                d = d.Replace("*", "");
                d = d.Replace("?", "");
                d = d.Replace("\"", "");
                d = d.Replace("<", "");
                d = d.Replace("|", "");

                if (string.IsNullOrWhiteSpace(s_PfadOrdner))
                {
                  s_PfadOrdner = d;
                }
                else
                {
                  s_PfadOrdner = Path.Combine(s_PfadOrdner, d);
                }
              }

              // Folders are created only for objects that actually have documents, so objects
              // without documents leave no empty directories.
              if (udvObj.m_Dokumente.Count > 0)
              {
                if (!Directory.Exists(s_PfadOrdner))
                {
                  try
                  {
                    Directory.CreateDirectory(s_PfadOrdner);
                  }
                  catch (Exception exc)
                  {
                    if (this.m_Log != null)
                      this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                        string.Format("      \t  Verzeichnis konnte nicht erstellt werden: {0}", s_PfadOrdner));

                    if (this.m_Log != null)
                      this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                        string.Format("      \t  Ausnahme: \r\n\r\n{0}\r\n", exc.ToString()));

                    return false;
                  }
                }
              }

              foreach (UDVDokument udvDoku in udvObj.m_Dokumente)
              {
                // DateiName is first tried as stored, which works for absolute paths. Only if that
                // file does not exist is it taken as relative to m_DokuVwgOrdner.
                string s_QuellPfad = udvDoku.m_DateiName;

                if (!File.Exists(s_QuellPfad))
                {
                  s_QuellPfad = Path.Combine(m_DokuVwgOrdner, udvDoku.m_DateiName);

                  if (!File.Exists(s_QuellPfad))
                  {
                    if (this.m_Log != null)
                      this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                        string.Format("      \t  Datei konnte nicht gefunden werden:\r\n\r\n{0}\r\n", udvDoku.m_DateiName));

                    return false;
                  }
                }

                FileInfo rcFileInfo = new FileInfo(s_QuellPfad);

                // Only the file name is kept, so two documents with the same name under one object
                // go to the same target.
                string s_ZielPfad = Path.Combine(s_PfadOrdner, rcFileInfo.Name);

                try
                {
                  // File.Copy without the overwrite flag throws if the target file already exists,
                  // so a repeated run into the same folder fails on the first existing file.
                  File.Copy(s_QuellPfad, s_ZielPfad);
                }
                catch (Exception exc)
                {
                  if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                      string.Format("      \t  Datei konnte nicht kopiert werden: {0}", rcFileInfo.Name));

                  if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                      string.Format("      \t  Ausnahme: \r\n\r\n{0}\r\n", exc.ToString()));

                  return false;
                }
              }
            }

            // Reached only when the dialog was confirmed with a non-blank path and every object
            // was processed without error.
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Deletes each collected document, first its T_Dokumente row and then its file. Failures are
    /// only logged and flagged through m_fgZeigeLog, and the loop goes on with the next document.
    /// It always returns true.
    /// </summary>
    private bool DokumenteLoeschen()
    {
      foreach (UDVObjekt udvObj in m_UDVObjekte)
      {
        foreach (UDVDokument udvDoku in udvObj.m_Dokumente)
        {
          // DokuId is inserted into the statement as it was read, with no quotes around it.
          string SQL = string.Format(@"DELETE FROM T_Dokumente WHERE DokuId = {0}", udvDoku.m_DokuId);

          // The file is deleted only after its database row is gone; if the row cannot be deleted,
          // the file is kept so the record still points to an existing file.
          if (!SQLDokuDBAusfuehren(SQL))
          {
            this.m_fgZeigeLog = true;
          }
          else
          {
            // Same lookup order as when saving: the stored name first, then the name relative to
            // m_DokuVwgOrdner. If neither exists, only a warning is logged, because the row is
            // already deleted.
            string s_QuellPfad = udvDoku.m_DateiName;

            if (!File.Exists(s_QuellPfad))
            {
              s_QuellPfad = Path.Combine(m_DokuVwgOrdner, udvDoku.m_DateiName);

              if (!File.Exists(s_QuellPfad))
              {
                if (this.m_Log != null)
                  this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung,
                    string.Format("        \t  Datei konnte nicht gefunden werden:\r\n\r\n{0}\r\n", udvDoku.m_DateiName));

                continue;
              }
            }

            try
            {
              File.Delete(s_QuellPfad);
            }
            catch (Exception exc)
            {
              if (this.m_Log != null)
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung,
                  string.Format("        \t  Datei konnte nicht geloescht werden: {0}", udvDoku.m_DateiName));

              if (this.m_Log != null)
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                  string.Format("      \t  Ausnahme: \r\n\r\n{0}\r\n", exc.ToString()));

              this.m_fgZeigeLog = true;
            }
          }
        }
      }

      return true;
    }
    
    /// <summary>
    /// Writes the identifier path of every entry in m_UDVObjekte, one per line, to a new file in
    /// the user's temp folder. The file path stays in m_BezeichnerAusgabe for later use.
    /// </summary>
    private void BezeichnerPfadeAusgeben()
    {
      // The name carries the current local time as year-month-day_hour-minute-second, each part
      // but the year padded to two digits. Two calls within the same second therefore write to the
      // same file, and the second call overwrites the first.
      m_BezeichnerAusgabe = Path.Combine(Path.GetTempPath(), string.Format("BezeichnerAusgabe_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));

      //Datei anlegen mit neuem Streamwriter
      m_BezeichnerSchreiben = new StreamWriter(m_BezeichnerAusgabe, false, System.Text.Encoding.Default);

      // Encoding.Default is the system ANSI code page on .NET Framework, so paths with characters
      // outside it may not be written exactly.
      foreach (UDVObjekt udvObj in m_UDVObjekte)
      {
        if (m_BezeichnerSchreiben != null)
          m_BezeichnerSchreiben.WriteLine(udvObj.m_BezeichnerPfad);
      }

      // The writer is flushed and closed at the end, so the file is complete and no longer locked
      // when the method returns.
      if (m_BezeichnerSchreiben != null)
        m_BezeichnerSchreiben.Flush();

      if (m_BezeichnerSchreiben != null)
        m_BezeichnerSchreiben.Close();      
    }

    #region TABDOKUMENTEERMITTELN
    /// <summary>
    /// For each Id selected in the grid, it loads the parent table structure and that record's
    /// documents. It collects all of them in m_BezeichnerPfadeDokumenteGesamt, writes them out and
    /// opens the log. Any failed step closes the connections, opens the log and returns false at
    /// once.
    /// </summary>
    public bool TabellendokumenteErmitteln()
    {
      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}\t-----------------------", "------"));

      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}:\t- DOKUMENTE ERMITTELN -", "START"));

      // Ids holen
      System.Windows.Forms.DataGridViewSelectedRowCollection rcSelRows =
        this.m_FormHaupt.m_DataGrid.SelectedRows;

      // Without a selection, or without an "Id" column in the grid, the user gets a message and
      // nothing is logged as failed or opened.
      if (rcSelRows.Count < 1)
      {
        SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
        return false;
      }

      int SpaltenIndex_Id = syneVo.Sonderfunktionen.SpaltenIndex(this.m_FormHaupt, "Id", true);
      if (SpaltenIndex_Id == -1)
      {
        SYVELIO.MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
        return false;
      }

      // The wait cursor object is disposed when the block ends, including on the early returns
      // inside it.
      using (new SYVELIO.WarteMausZeiger(this.m_FormHaupt))
      {
        //pbSQLite und lbProgressBar Status merken
        bool fg_LabelVorhanden = this.m_FormHaupt.lbProgressBar.Visible;
        // The current visibility of the label and progress bar is saved so it can be restored
        // after a successful run.
        bool fg_PBVorhanden = this.m_FormHaupt.pbSQLite.Visible;

        //pbSQLite und lbProgressBar aktivieren
        this.m_FormHaupt.lbProgressBar.Visible = true;
        this.m_FormHaupt.pbSQLite.Visible = true;

        //Defintion für ProgressBar und Label
        this.EinToolStripLabel = this.m_FormHaupt.lbProgressBar;
        // The progress helpers write to these two controls, so the controls must be set before
        // FortschrittInit is called.
        this.EinToolStripProgressBar = this.m_FormHaupt.pbSQLite;

        //Initialisierung pbSQlite
        this.FortschrittInit(rcSelRows.Count + 1);

        //Alle Bezeichnerpfade als Gesamtliste hilfsweise instanziieren
        m_BezeichnerPfadeDokumenteGesamt = new List<UDVDokument>();

        // The bar gets one step per selected row plus one more for the "Ausgabe..." output step.
        foreach (DataGridViewRow rcRow in rcSelRows)
        {
          // Ids are trimmed so that padding in the grid cell does not reach the lookups.
          string stId = rcRow.Cells[SpaltenIndex_Id].Value.ToString().Trim();

          this.FortschrittSetzen(stId);

          // BezeichnerPfad holen
          if (!this.HoleAlleUebergeordnetenTabellen(stId))
          {
            this.m_fgZeigeLog = true;
            this.VerbindungenSchliessen();
            this.OeffneLog();
            return false;
          }

          // Dokumentenpfade holen
          if (!this.TabellendokumenteHolen(stId))
          {
            this.m_fgZeigeLog = true;
            this.VerbindungenSchliessen();
            this.OeffneLog();
            return false;
          }

          // Copies the per-Id list, as TabellendokumenteHolen left it, into the total. The total
          // list was created fresh above, so repeated runs do not accumulate.
          m_BezeichnerPfadeDokumenteGesamt.AddRange(m_BezeichnerPfadeDokumente);
        }

        if (this.m_Log != null)
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
            string.Format("        \t  Gesamtzahl Dokumente: {0}", m_BezeichnerPfadeDokumenteGesamt.Count.ToString()));

        // Ausgabe
        this.FortschrittSetzen("Ausgabe...");

        if (!this.GibBezeichnerPfadDokumenteAus())
        {
          this.m_fgZeigeLog = true;
          this.VerbindungenSchliessen();
          this.OeffneLog();
          return false;
        }


        // lbProgressBar und pbSQLite Sichtbarkeit auf Orginalwert setzen
        this.m_FormHaupt.lbProgressBar.Visible = fg_LabelVorhanden;
        // The previous visibility is restored only on this success path; the early returns leave
        // both controls visible.
        this.m_FormHaupt.pbSQLite.Visible = fg_PBVorhanden;
      }

      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}: \t- DOKUMENTE ERMITTELN -", "ENDE"));

      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}\t-----------------------", "------"));

      // The log is opened after a successful run as well, so the user always sees the collected
      // output.
      this.m_fgZeigeLog = true;
      this.VerbindungenSchliessen();
      this.OeffneLog();

      return true;
    }
    #endregion TABDOKUMENTEERMITTELN

    #region TABLISTEBEZEICHNERPFADEERMITTELN
    /// <summary>
    /// Same flow as TabellendokumenteErmitteln, but it collects table identifier paths. For each
    /// selected Id it resolves the parent tables, fetches the paths and merges them into
    /// m_TabellenBezeichnerPfadeGesamt before writing the output.
    /// </summary>
    public bool TabellenBezeichnerpfadeErmitteln()
    {
      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}\t-----------------------------", "------"));

      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}:\t- BEZEICHNERPFADE ERMITTELN -", "START"));

      // Ids holen
      System.Windows.Forms.DataGridViewSelectedRowCollection rcSelRows =
        this.m_FormHaupt.m_DataGrid.SelectedRows;

      if (rcSelRows.Count < 1)
      {
        SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
        return false;
      }

      int SpaltenIndex_Id = syneVo.Sonderfunktionen.SpaltenIndex(this.m_FormHaupt, "Id", true);
      if (SpaltenIndex_Id == -1)
      {
        SYVELIO.MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
        return false;
      }

      using (new SYVELIO.WarteMausZeiger(this.m_FormHaupt))
      {
        //pbSQLite und lbProgressBar Status merken
        bool fg_LabelVorhanden = this.m_FormHaupt.lbProgressBar.Visible;
        bool fg_PBVorhanden = this.m_FormHaupt.pbSQLite.Visible;

        //pbSQLite und lbProgressBar aktivieren
        this.m_FormHaupt.lbProgressBar.Visible = true;
        this.m_FormHaupt.pbSQLite.Visible = true;

        //Defintion für ProgressBar und Label
        this.EinToolStripLabel = this.m_FormHaupt.lbProgressBar;
        this.EinToolStripProgressBar = this.m_FormHaupt.pbSQLite;

        //Initialisierung pbSQlite
        this.FortschrittInit(rcSelRows.Count + 1);

        //Alle Bezeichnerpfade als Gesamtliste hilfsweise instanziieren
        m_TabellenBezeichnerPfadeGesamt = new List<UDVObjekt>();

        foreach (DataGridViewRow rcRow in rcSelRows)
        {
          // One progress step per Id; the extra step set up by FortschrittInit is used by
          // "Ausgabe..." below.
          string stId = rcRow.Cells[SpaltenIndex_Id].Value.ToString().Trim();

          this.FortschrittSetzen(stId);

          // BezeichnerPfad holen
          if (!this.HoleAlleUebergeordnetenTabellen(stId))
          {
            this.m_fgZeigeLog = true;
            this.VerbindungenSchliessen();
            this.OeffneLog();
            return false;
          }

          //Alle Bezeichnerpfade in Liste instanziieren
          m_TabellenBezeichnerPfade = new List<UDVObjekt>();

          // Bezeichnerpfade holen
          if (!this.TabellenBezeichnerpfadeHolen(stId))
          {
            this.m_fgZeigeLog = true;
            this.VerbindungenSchliessen();
            this.OeffneLog();
            return false;
          }

          //Alle Bezeichnerpfade an Gesamtliste anhängen
          m_TabellenBezeichnerPfadeGesamt.AddRange(m_TabellenBezeichnerPfade);
        }

        if (this.m_Log != null)
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
            string.Format("        \t  Gesamtzahl Tabellen-Bezeichnerpfade: {0}", m_TabellenBezeichnerPfadeGesamt.Count.ToString()));

        // Ausgabe
        this.FortschrittSetzen("Ausgabe...");

        if (!this.GibTabellenBezeichnerPfadeAus())
        {
          this.m_fgZeigeLog = true;
          this.VerbindungenSchliessen();
          this.OeffneLog();
          return false;
        }

        // lbProgressBar und pbSQLite Sichtbarkeit auf Orginalwert setzen
        this.m_FormHaupt.lbProgressBar.Visible = fg_LabelVorhanden;
        this.m_FormHaupt.pbSQLite.Visible = fg_PBVorhanden;
      }

      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}: \t- BEZEICHNERPFADE ERMITTELN -", "ENDE"));

      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}\t-----------------------------", "------"));

      this.m_fgZeigeLog = true;
      this.VerbindungenSchliessen();
      this.OeffneLog();

      return true;
    }
    #endregion TABLISTEBEZEICHNERPFADEERMITTELN

    #region NICHTREFERENZIERTE
    /// <summary>
    /// Combines both lookups for each selected Id, collecting both the table identifier paths and
    /// the document paths. NichtReferenzierteDokumenteBestimmen then works out which documents are
    /// not referenced, and the result is written from m_NichtReferenzierteDokumenteGesamt.
    /// </summary>
    public bool NichtReferenzierteDokumenteErmitteln()
    {
      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}\t-------------------------------------------", "------"));

      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}:\t- NICHT REFERENZIERTE DOKUMENTE ERMITTELN -", "START"));

      // Ids holen
      System.Windows.Forms.DataGridViewSelectedRowCollection rcSelRows =
        this.m_FormHaupt.m_DataGrid.SelectedRows;

      if (rcSelRows.Count < 1)
      {
        SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
        return false;
      }

      int SpaltenIndex_Id = syneVo.Sonderfunktionen.SpaltenIndex(this.m_FormHaupt, "Id", true);
      if (SpaltenIndex_Id == -1)
      {
        SYVELIO.MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
        return false;
      }

      using (new SYVELIO.WarteMausZeiger(this.m_FormHaupt))
      {
        //pbSQLite und lbProgressBar Status merken
        bool fg_LabelVorhanden = this.m_FormHaupt.lbProgressBar.Visible;
        bool fg_PBVorhanden = this.m_FormHaupt.pbSQLite.Visible;

        //pbSQLite und lbProgressBar aktivieren
        this.m_FormHaupt.lbProgressBar.Visible = true;
        this.m_FormHaupt.pbSQLite.Visible = true;

        //Defintion für ProgressBar und Label
        this.EinToolStripLabel = this.m_FormHaupt.lbProgressBar;
        this.EinToolStripProgressBar = this.m_FormHaupt.pbSQLite;

        //Initialisierung pbSQlite
        this.FortschrittInit((rcSelRows.Count * 3) + 2);

        //Alle Bezeichnerpfade als Gesamtliste hilfsweise instanziieren
        m_TabellenBezeichnerPfadeGesamt = new List<UDVObjekt>();
        //Alle Bezeichnerpfade als Gesamtliste hilfsweise instanziieren
        m_BezeichnerPfadeDokumenteGesamt = new List<UDVDokument>();
        //Alle nicht referenzierten Dokumente als Gesamtliste hilfsweise instanziieren
        m_NichtReferenzierteDokumenteGesamt = new List<UDVDokument>();

        #region pro selektierten Datensatz
        foreach (DataGridViewRow rcRow in rcSelRows)
        {
          #region Bezeichnerpfad, Bezeichnerpfade, Tabellendokumente anlegen
          // Each phase reports its own progress text prefixed with the Id, to match the three
          // steps per row counted above.
          string stId = rcRow.Cells[SpaltenIndex_Id].Value.ToString().Trim();

          this.FortschrittSetzen(stId + ": Tabellenstruktur ermitteln...");

          // Tabellenstrukteur 
          if (!this.HoleAlleUebergeordnetenTabellen(stId))
          {
            this.m_fgZeigeLog = true;
            this.VerbindungenSchliessen();
            this.OeffneLog();
            return false;
          }

          this.FortschrittSetzen(stId + ": Bezeichnerpfade holen...");

          // Bezeichnerpfade holen
          if (!this.TabellenBezeichnerpfadeHolen(stId))
          {
            this.m_fgZeigeLog = true;
            this.VerbindungenSchliessen();
            this.OeffneLog();
            return false;
          }

          //Alle Bezeichnerpfade an Gesamtliste anhängen
          m_TabellenBezeichnerPfadeGesamt.AddRange(m_TabellenBezeichnerPfade);

          this.FortschrittSetzen(stId + ": Tabellendokumente holen...");

          // Dokumentenpfade holen
          if (!this.TabellendokumenteHolen(stId))
          {
            this.m_fgZeigeLog = true;
            this.VerbindungenSchliessen();
            this.OeffneLog();
            return false;
          }

          m_BezeichnerPfadeDokumenteGesamt.AddRange(m_BezeichnerPfadeDokumente);
          #endregion Bezeichnerpfad, Bezeichnerpfade, Tabellendokumente anlegen
        }
        #endregion pro selektierten Datensatz


        #region nicht referenzierte Dokumente ergeben sich Aus Bezeichnerpfade minus Dokumentenpfade
        this.FortschrittSetzen("Nicht referenzierte Dokumente ermitteln...");

        // Runs once after all rows, on the merged totals rather than per Id.
        if (!this.NichtReferenzierteDokumenteBestimmen())
        {
          this.m_fgZeigeLog = true;
          this.VerbindungenSchliessen();
          this.OeffneLog();
          return false;
        }

        // The count is logged before the output step, so it appears in the log even if the output
        // fails.
        if (this.m_Log != null)
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
            string.Format("        \t  Gesamtzahl nicht referenzierter Dokumente: {0}", m_NichtReferenzierteDokumenteGesamt.Count.ToString()));

        // Ausgabe
        this.FortschrittSetzen("Ausgabe...");

        if (!this.GibNichtReferenzierteDokumenteAus())
        {
          this.m_fgZeigeLog = true;
          this.VerbindungenSchliessen();
          this.OeffneLog();
          return false;
        }
        #endregion nicht referenzierte Dokumente ergeben sich Aus Bezeichnerpfade minus Dokumentenpfade


        // lbProgressBar und pbSQLite Sichtbarkeit auf Orginalwert setzen
        this.m_FormHaupt.lbProgressBar.Visible = fg_LabelVorhanden;
        this.m_FormHaupt.pbSQLite.Visible = fg_PBVorhanden;
      }

      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}: \t- NICHT REFERENZIERTE DOKUMENTE ERMITTELN -", "ENDE"));

      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}\t-------------------------------------------", "------"));

      this.m_fgZeigeLog = true;
      this.VerbindungenSchliessen();
      this.OeffneLog();

      return true;
    }
    #endregion NICHTREFERENZIERTE

    #region FEHLLENDEDOKUMENTDATEIEN
    /// <summary>
    /// For each selected Id it loads the parent tables and documents, then calls the overload with
    /// the Id. The list it leaves in m_FehlendeDokumentdateien is merged into
    /// m_FehlendeDokumentdateienGesamt. The merged list is then written out and the log opened,
    /// with the same abort-on-failure handling as the other entry points.
    /// </summary>
    public bool FehlendeDokumentdateienErmitteln()
    {
      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}\t------------------------------", "------"));

      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}:\t- FEHLENDE DATEIEN ERMITTELN -", "START"));

      // Ids holen
      System.Windows.Forms.DataGridViewSelectedRowCollection rcSelRows =
        this.m_FormHaupt.m_DataGrid.SelectedRows;

      if (rcSelRows.Count < 1)
      {
        SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
        return false;
      }

      int SpaltenIndex_Id = syneVo.Sonderfunktionen.SpaltenIndex(this.m_FormHaupt, "Id", true);
      if (SpaltenIndex_Id == -1)
      {
        SYVELIO.MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
        return false;
      }

      using (new SYVELIO.WarteMausZeiger(this.m_FormHaupt))
      {
        //pbSQLite und lbProgressBar Status merken
        bool fg_LabelVorhanden = this.m_FormHaupt.lbProgressBar.Visible;
        bool fg_PBVorhanden = this.m_FormHaupt.pbSQLite.Visible;

        //pbSQLite und lbProgressBar aktivieren
        this.m_FormHaupt.lbProgressBar.Visible = true;
        this.m_FormHaupt.pbSQLite.Visible = true;

        //Defintion für ProgressBar und Label
        this.EinToolStripLabel = this.m_FormHaupt.lbProgressBar;
        this.EinToolStripProgressBar = this.m_FormHaupt.pbSQLite;

        //Initialisierung pbSQlite
        this.FortschrittInit(rcSelRows.Count + 1);

        //Alle fehlenden Dokumentdateien als Gesamtliste hilfsweise instanziieren
        m_FehlendeDokumentdateienGesamt = new List<UDVDokument>();

        foreach (DataGridViewRow rcRow in rcSelRows)
        {
          string stId = rcRow.Cells[SpaltenIndex_Id].Value.ToString().Trim();

          this.FortschrittSetzen(stId);

          // BezeichnerPfad holen
          if (!this.HoleAlleUebergeordnetenTabellen(stId))
          {
            this.m_fgZeigeLog = true;
            this.VerbindungenSchliessen();
            this.OeffneLog();
            return false;
          }

          // Dokumentenpfade holen
          if (!this.TabellendokumenteHolen(stId))
          {
            this.m_fgZeigeLog = true;
            this.VerbindungenSchliessen();
            this.OeffneLog();
            return false;
          }

          // The overload taking the Id runs after TabellendokumenteHolen for the same Id, in the
          // same iteration.
          if (!this.FehlendeDokumentdateienErmitteln(stId))
          {
            this.m_fgZeigeLog = true;
            this.VerbindungenSchliessen();
            this.OeffneLog();
            return false;
          }

          // Merging after each Id means the total holds the entries of every selected record, in
          // selection order.
          m_FehlendeDokumentdateienGesamt.AddRange(m_FehlendeDokumentdateien);
        }

        if (this.m_Log != null)
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
            string.Format("        \t  Gesamtzahl fehlender Dokumente: {0}", m_FehlendeDokumentdateienGesamt.Count.ToString()));

        // Ausgabe
        this.FortschrittSetzen("Ausgabe...");

        if (!this.GibFehlendeDokumentdateienAus())
        {
          this.m_fgZeigeLog = true;
          this.VerbindungenSchliessen();
          this.OeffneLog();
          return false;
        }

        // lbProgressBar und pbSQLite Sichtbarkeit auf Orginalwert setzen
        this.m_FormHaupt.lbProgressBar.Visible = fg_LabelVorhanden;
        this.m_FormHaupt.pbSQLite.Visible = fg_PBVorhanden;
      }

      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}: \t- FEHLENDE DATEIEN ERMITTELN -", "ENDE"));

      if (this.m_Log != null)
        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,
          string.Format("  {0}\t------------------------------", "------"));

      // As with the other entry points, connections are closed and the log is opened on success,
      // not only on failure.
      this.m_fgZeigeLog = true;
      this.VerbindungenSchliessen();
      this.OeffneLog();

      return true;
    }
    #endregion FEHLLENDEDOKUMENTDATEIEN
  }
}
