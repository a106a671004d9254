/*
 * Event handlers and helpers of the Instandhaltung form, which set up a virtual database user and
 * its supporting definitions. The MapGuide buttons first require both user textboxes to be filled,
 * then execute generated SQL on either the Parameter.mdb or the cvMapGuide.mdb connection and
 * close it afterwards. The project, script and batch buttons write generated text to a GUID-named
 * file in the temp folder, then move it into a folder the user picks, but only when no file of
 * that name exists there yet. IHEinrichten runs the checked setup steps in a fixed order and stops
 * at the first failure, flagging the log for display.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using ADODB;

using ADOX;


namespace QuataNia
{
  public partial class Instandhaltung
  {
    #region Ereignisprozeduren

    private void btnMapGuideSymbol_Click(object sender, EventArgs e)
    {
      // Checked before any connection is opened, so a missing user name never reaches the
      // database.
      if (!PflichtFelderGefuellt())
      {
        SYVELIO.MeldungsFenster.Zeigen("Bitte füllen Sie die mit * gekennzeichneten Felder!");
        return;
      }
      if (!VerbindeParameter())
        SYVELIO.MeldungsFenster.Zeigen("Verbindung zur Parameter.mdb konnte nicht hergestellt werden!");
      else
      {
        // The generated statement runs on m_DBParameter, which the successful VerbindeParameter
        // call is expected to have set up.
        string sqlStatement = GibMapGuideSymboleSQL();
        if (!SQLAusfuehren(sqlStatement, m_DBParameter))
          SYVELIO.MeldungsFenster.Zeigen("Definition des MapGuide Symboles konnte nicht in die Parameter.mdb eingefügt werden!");
      }
      // Runs after success, failure and a failed connect alike; the null-conditional call skips
      // closing when no connection object exists.
      m_DBParameter?.Schliessen();
    }

    private void btnThemen_Click(object sender, EventArgs e)
    {
      // The template goes to a GUID-named .txt file in the temp folder so Notepad can open it. The
      // file is left there after Notepad starts.
      string fileContent = GibThemenVorlage();
      // Temporären Dateinamen erstellen
      var tempFileName = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid().ToString()}.txt");
      StreamWriter writer = new StreamWriter(tempFileName, false, Encoding.Default);
      writer.Write(fileContent);
      writer.Flush();
      writer.Close();
      System.Diagnostics.Process.Start("notepad.exe", tempFileName);
    }

    private void btnMapGuide_Click(object sender, EventArgs e)
    {
      if (!PflichtFelderGefuellt())
      {
        SYVELIO.MeldungsFenster.Zeigen("Bitte füllen Sie die mit * gekennzeichneten Felder!");
        return;
      }
      // The feature source is named after the virtual user, so it is taken over from its textbox.
      m_DBBenutzerVirtuell = m_tbDBBenutzerVirtuell.Text;
      if (!VerbindeMapGuide())
        SYVELIO.MeldungsFenster.Zeigen("Verbindung zur cvMapGuide.mdb konnte nicht hergestellt werden!");
      else
      {
        string sqlStatement = GibFeatureSourceSQL();
        // Executed on m_DBMapGuide, the connection opened just above. Failure is reported only by
        // the message.
        if (!SQLAusfuehren(sqlStatement, m_DBMapGuide))
          SYVELIO.MeldungsFenster.Zeigen("Definition der Feature Source konnte nicht in die cvMapGuide.mdb eingefügt werden!");
      }
      // Closed on every path after the required-field check, as in the Parameter.mdb handler.
      m_DBMapGuide?.Schliessen();
    }

    private void btnProjekt_Click(object sender, EventArgs e)
    {
      // einen Ordner auswählen wo die Virtuell.prj geschrieben wird
      // Ordnerauswahlfenster anzeigen
      FolderBrowserDialog FolderBrowserDlg = new FolderBrowserDialog();
      // Cancelling the dialog or an empty or blank selection ends the handler without writing
      // anything.
      if (FolderBrowserDlg.ShowDialog() == DialogResult.OK)
				if (!string.IsNullOrWhiteSpace(FolderBrowserDlg.SelectedPath))
        {
          string fileContent = GibProjektdatei();
          // Temporären Dateinamen erstellen
          var tempFileName = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid().ToString()}.txt");
          // The format string has no placeholders, so the target is always Virtuell.prj in the
          // chosen folder.
          var destination = Path.Combine(FolderBrowserDlg.SelectedPath,
              string.Format("Virtuell.prj")
          );
          // The content is written completely to the temp file first; only the finished file is
          // moved to the destination.
          StreamWriter writer = new StreamWriter(tempFileName, false, Encoding.Default);
          writer.Write(fileContent);
          writer.Flush();
          writer.Close();

          // An existing file is never replaced: the user sees its path and the temp file is
          // discarded below.
          if (File.Exists(destination))
          {
            MessageBox.Show($"Datei schon vorhanden!\r\n\r\n{destination}");
          }
          else
          {
            try
            {
              // Move failures, such as a missing write permission on the chosen folder, are shown
              // with the full exception text.
              File.Move(tempFileName, destination);
            }
            catch (Exception ex)
            {
              MessageBox.Show($"Datei konnte nicht erstellt werden!\r\n\r\nAusnahme:\r\n{ex.ToString()}");
            }
          }
          // After a successful move the temp path no longer exists and File.Delete does nothing;
          // otherwise it removes the leftover temp file.
          File.Delete(tempFileName);
        }
    }

    private void btnSkripte_Click(object sender, EventArgs e)
    {
      // einen Ordner auswählen wo die Skripte geschrieben wird
      // Ordnerauswahlfenster anzeigen
      FolderBrowserDialog FolderBrowserDlg = new FolderBrowserDialog();
      if (FolderBrowserDlg.ShowDialog() == DialogResult.OK)
        if (!string.IsNullOrWhiteSpace(FolderBrowserDlg.SelectedPath))
        {
          // Two script files are written one after the other with the same steps; a clash or
          // failure on the first does not stop the second.
          string fileContent = GibErzeugenSkript();
          // Temporären Dateinamen erstellen
          var tempFileName = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid().ToString()}.txt");
          var destination = Path.Combine(FolderBrowserDlg.SelectedPath,
              string.Format("SDF3Ausspielen_VirtuelleSymboleErzeugen_2019.scr")
          );
          StreamWriter writer = new StreamWriter(tempFileName, false, Encoding.Default);
          writer.Write(fileContent);
          writer.Flush();
          writer.Close();

          if (File.Exists(destination))
          {
            MessageBox.Show($"Datei schon vorhanden!\r\n\r\n{destination}");
          }
          else
          {
            try
            {
              File.Move(tempFileName, destination);
            }
            catch (Exception ex)
            {
              MessageBox.Show($"Datei konnte nicht erstellt werden!\r\n\r\nAusnahme:\r\n{ex.ToString()}");
            }
          }
          File.Delete(tempFileName);

          // fileContent is reused, while the second file gets its own temp name and writer.
          fileContent = GibAusspielenSkript();
          // Temporären Dateinamen erstellen
          var tempFileName2 = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid().ToString()}.txt");
          var destination2 = Path.Combine(FolderBrowserDlg.SelectedPath,
              string.Format("SDF3Ausspielen_Virtuell_2019.scr")
          );
          StreamWriter writer2 = new StreamWriter(tempFileName2, false, Encoding.Default);
          writer2.Write(fileContent);
          writer2.Flush();
          writer2.Close();

          if (File.Exists(destination2))
          {
            MessageBox.Show($"Datei schon vorhanden!\r\n\r\n{destination2}");
          }
          else
          {
            try
            {
              File.Move(tempFileName2, destination2);
            }
            catch (Exception ex)
            {
              MessageBox.Show($"Datei konnte nicht erstellt werden!\r\n\r\nAusnahme:\r\n{ex.ToString()}");
            }
          }
          File.Delete(tempFileName2);
        }
    }

    private void btnAusspielung_Click(object sender, EventArgs e)
    {
      // einen Ordner auswählen wo die Batch geschrieben wird
      // Ordnerauswahlfenster anzeigen
      FolderBrowserDialog FolderBrowserDlg = new FolderBrowserDialog();
      if (FolderBrowserDlg.ShowDialog() == DialogResult.OK)
        if (!string.IsNullOrWhiteSpace(FolderBrowserDlg.SelectedPath))
        {
          // Same flow as the project file, for a single batch file with a fixed name.
          string fileContent = GibAusspielenBatch();
          // Temporären Dateinamen erstellen
          var tempFileName = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid().ToString()}.txt");
          var destination = Path.Combine(FolderBrowserDlg.SelectedPath,
              string.Format("SDF3Ausspielen_Virtuell_Vorlage_2019.bat")
          );
          StreamWriter writer = new StreamWriter(tempFileName, false, Encoding.Default);
          writer.Write(fileContent);
          writer.Flush();
          writer.Close();

          if (File.Exists(destination))
          {
            MessageBox.Show($"Datei schon vorhanden!\r\n\r\n{destination}");
          }
          else
          {
            try
            {
              File.Move(tempFileName, destination);
            }
            catch (Exception ex)
            {
              MessageBox.Show($"Datei konnte nicht erstellt werden!\r\n\r\nAusnahme:\r\n{ex.ToString()}");
            }
          }
          File.Delete(tempFileName);
        }
    }

    private void FormIHEinrichten_Close(object sender, FormClosingEventArgs e)
    {
      // When the setup dialog exists, its result is forced to Cancel before Beenden runs.
      if (m_FormIHEinrichten != null)
        m_FormIHEinrichten.DialogResult = DialogResult.Cancel;
      Beenden();
    }


    #endregion Ereignisprozeduren


    #region private Methoden

    private bool PflichtFelderGefuellt()
    {
      // Whitespace-only text counts as empty, so "  " in either box fails the check.
      if (string.IsNullOrWhiteSpace(m_tbDBBenutzer.Text) ||
          string.IsNullOrWhiteSpace(m_tbDBBenutzerVirtuell.Text))
        return false;
      else
        return true;
    }

    private bool IHEinrichten()
    {
      // Steps run in this fixed order; because of &&, an unchecked step is never called. Returns
      // true when every checked step succeeds, and also when nothing is checked.
      if (m_cbORATabellen.Checked && !LegeORATabellenAn())
      {
        // Without a log object the entry is skipped, but m_fgZeigeLog is still set and the method
        // still returns false.
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, $"Die ORACLE-Tabellen konnten nicht angelegt werden!");
        m_fgZeigeLog = true;
        return false;
      }

      // Reached only after the table step succeeded or was unchecked. This ordering repeats for
      // every step below.
      if (m_cbORAViews.Checked && !LegeORAViewsAn())
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, $"Die ORACLE-Views konnten nicht angelegt werden!");
        m_fgZeigeLog = true;
        return false;
      }

      if (m_cbUDVTabellen.Checked && !LegeUDVTabellenAn())
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, $"Die UDV-Tabellen konnten nicht angelegt werden!");
        m_fgZeigeLog = true;
        return false;
      }

      if (m_cbUDVFelder.Checked && !LegeUDVFelderAn())
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, $"Die UDV-Felder konnten nicht angelegt werden!");
        m_fgZeigeLog = true;
        return false;
      }

      if (m_cbUDVFilter.Checked && !LegeUDVFilterAn())
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, $"Die UDV-Filter konnten nicht angelegt werden!");
        m_fgZeigeLog = true;
        return false;
      }

      if (m_cbUDVPruefungen.Checked && !LegeUDVPruefungenAn())
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, $"Die UDV-Pruefungen konnten nicht angelegt werden!");
        m_fgZeigeLog = true;
        return false;
      }

      if (m_cbUDVFarbschemata.Checked && !LegeUDVFarbschemataAn())
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, $"Die UDV-Farbschemata konnten nicht angelegt werden!");
        m_fgZeigeLog = true;
        return false;
      }

      // A blank m_StrukturCode skips the structure step even when it is checked, and that counts
      // as success.
      if (m_cbUDVStruktur.Checked && !string.IsNullOrWhiteSpace(m_StrukturCode) && !LegeUDVStrukturAn())
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, $"Die UDV-Struktur konnte nicht angelegt werden!");
        m_fgZeigeLog = true;
        return false;
      }

      // Last step; a failure here leaves the earlier steps' changes in place, since nothing is
      // undone.
      if (m_cbAuswahlfelder.Checked && !FuegeAuswahlfelderEin())
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwerwiegend, $"Die Auswahlfelder konnten nicht eingefuegt werden!");
        m_fgZeigeLog = true;
        return false;
      }

      return true;
    }
    #endregion private Methoden

    #region Methoden

    /// <summary>
    /// Placeholder {0} is the database user and only forms the role name, e.g. user ABC grants role
    /// R_ABC. {1} is the virtual user name; its password is prompted for when the script runs. {2} and {3} are
    /// the default and temporary tablespaces.
    /// </summary>
    private string GibBenutzerVirtuellSkript()
    {
      string sqltable;

      // Values are inserted as they stand, without quoting or checks. Because this is a verbatim
      // string used as a format, any literal brace would have to be doubled. The result starts and
      // ends with blank lines.
      sqltable = string.Format(
@"
CREATE USER {1} IDENTIFIED BY &Passwort 
DEFAULT TABLESPACE {2}
TEMPORARY TABLESPACE {3};

GRANT CONNECT TO {1} ;
GRANT RESOURCE TO {1} ;
GRANT R_{0} TO {1} ;
/* Achtung: Gegebenenfalls noch die Rolle fuer ALKIS eintragen!!! */

GRANT CREATE VIEW TO {1} ;
GRANT UNLIMITED TABLESPACE TO {1} ;
GRANT CREATE MATERIALIZED VIEW TO {1} ;

",
m_DBBenutzer, m_DBBenutzerVirtuell, m_DBTablespace, m_DBTempTablespace);

      // Returns script text only; nothing in this method executes it.
      return sqltable;
    }



    #endregion Methoden
  }
}
