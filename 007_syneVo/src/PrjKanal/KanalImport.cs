/*
 * Provides the main form's Isybau XML commands: importing a file, and transferring the rows
 * selected in the grid. The constructor picks one connection string and passes it to every
 * RennoLix import and transfer object. Without a Fachschale this is the main database's own
 * string; otherwise KanalHelfer looks it up. The import shows a file dialog and a wait form, runs
 * RennoLix.IsybauXmlImport and reports the counts. It then refreshes the grid. The two transfer
 * methods read a key column from the selected grid rows and hand the values to
 * RennoLix.IsybauXmlUebertragung.
 */
using System;
using System.Windows.Forms;
using RennoLix;

namespace PrjKanal
{
  /// <summary>
  /// Importiert Daten aus dem KanalUDV
  /// </summary>
  public class KanalImport
  {
    private syneVo.FormHaupt _formHaupt;
    /// <summary>
    /// Fixed at construction; it is an empty string if the KanalHelfer lookup failed.
    /// </summary>
    private string _verbindungsString;

    /// <summary>
    /// ctor
    /// </summary>
    public KanalImport(syneVo.FormHaupt formHaupt)
    {
      _formHaupt = formHaupt;
      // An empty Fachschale uses the main DB connection string; a non-empty one uses the lookup
      // for the .NET data source.
      if (string.IsNullOrEmpty(_formHaupt.m_cvFachschale))
      {
        _verbindungsString = _formHaupt.m_DB.VerbindungsString;
      }
      else
      {
        _verbindungsString = KanalHelfer.GibDotNetVerbindungsString(_formHaupt);
      }
    }

    /// <summary>
    /// Returns false on cancel, on a missing customer code or on any exception. Returns true after
    /// the result message and the grid refresh.
    /// </summary>
    public bool IsybauXmlImportAusfuehren()
    {
      try
      {
        string sourceFilePath = string.Empty;
        using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
        {
          openFileDialog.RestoreDirectory = true;
          openFileDialog.Filter = "XML Dateien (*.xml)|*.xml|Alle Dateien (*.*)|*.*";
          openFileDialog.Title = "Bitte die Importdatei wählen";
          // Only Cancel stops here; any other dialog result goes on with the chosen file name.
          if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
          {
            return false;
          }

          sourceFilePath = openFileDialog.FileName;
        }

        // The wait form opened here is closed by the finally block if it is still visible, which
        // covers the early return below and exceptions.
        _formHaupt.SplashScreenManager.ShowWaitForm();
        _formHaupt.SplashScreenManager.SetWaitFormCaption("Importiere Isybau-XML");
        _formHaupt.SplashScreenManager.SetWaitFormDescription(string.Empty);

        string kundenkuerzel = string.Empty;
        // The customer code is read into kundenkuerzel by reference; if GibParAllg reports
        // failure, the import is not started.
        if (!_formHaupt.GibParAllg("Kunde > Kürzel", ref kundenkuerzel, true))
        {
          return false;
        }

        RennoLix.IsybauXmlImport import = new RennoLix.IsybauXmlImport(sourceFilePath, _formHaupt.SplashScreenManager, kundenkuerzel);
        import.VerbindungsString = _verbindungsString;
        import.Anwender = _formHaupt.Anwender;
        import.ImportiereZustandsdaten();
        // Closed before the result box appears, so the finally block then finds no visible wait
        // form.
        _formHaupt.SplashScreenManager.CloseWaitForm();

        // Import failure wins over any counts. For example, 1 pipe and 3 nodes give "1 inspizierte
        // Rohrleitung und 3 inspizierte Knoten übernommen.", and 2 pipes give "Rohrleitungen".
        string meldung = string.Empty;
        if (!import.UebernahmeErfolgreich)
        {
          meldung = "Fehler bei der Übernahme der Befahrungen";
        }
        else if (import.AnzahlRohrleitungen > 0)
        {
          meldung = string.Format("{0} inspizierte Rohrleitung{1}", import.AnzahlRohrleitungen, import.AnzahlRohrleitungen == 1 ? string.Empty : "en");
          if (import.AnzahlKnoten > 0)
          {
            meldung += string.Format(" und {0} inspizierte Knoten", import.AnzahlKnoten);
          }
          meldung += " übernommen.";
        }
        else if (import.AnzahlKnoten > 0)
        {
          meldung = string.Format("{0} inspizierte Knoten übernommen.", import.AnzahlKnoten);
        }
        else
        {
          meldung = "Keine Daten übernommen.";
        }

        MessageBox.Show(meldung, "Isybau-XML Import", MessageBoxButtons.OK, MessageBoxIcon.Information);

        // Reloads the grid so the imported inspections appear.
        _formHaupt.DataGridFuellen(string.Empty, true);

        return true;
      }
      catch(Exception ex)
      {
        // Only the exception message is shown, under a fixed caption.
        SYVELIO.MeldungsFenster.Zeigen(ex.Message, "Fehler beim Importieren der Befahrungsdaten.");
        return false;
      }
      finally
      {
        // Errors while closing the wait form are swallowed so that the finally block cannot
        // replace the method's return value or exception.
        try
        {
          if (_formHaupt.SplashScreenManager != null && _formHaupt.SplashScreenManager.IsSplashFormVisible)
          {
            _formHaupt.SplashScreenManager.CloseWaitForm();
          }
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Needs the "Nummer" column and exactly one selected row. The cell value is converted with
    /// Convert.ToInt32 and passed to the single-record constructor of the transfer class. The
    /// method returns true once UebertrageIsybauBefahrungen returns.
    /// </summary>
    public bool IsybauXmlEinspielungUebertragen()
    {
      int idx = syneVo.Sonderfunktionen.SpaltenIndex(_formHaupt, "Nummer", true);
      if (idx == -1)
      {
        MessageBox.Show("Konnte Spaltenindex der Spalte \"Nummer\" nicht ermitteln");
        return false;
      }

      if (_formHaupt.m_DataGrid.SelectedRows.Count != 1)
      {
        MessageBox.Show("Bitte markieren Sie genau einen Datensatz");
        return false;
      }

      new RennoLix.IsybauXmlUebertragung(Convert.ToInt32(_formHaupt.m_DataGrid.SelectedRows[0].Cells[idx].Value), _formHaupt)
      {
        VerbindungsString = _verbindungsString
      }.UebertrageIsybauBefahrungen();

      return true;
    }

    /// <summary>
    /// Accepts one or more selected rows and passes their "Id" cell values as strings, in
    /// SelectedRows order, to the list constructor of the transfer class.
    /// </summary>
    public bool IsybauXmlAnlagenUebertragen()
    {
      int idx = syneVo.Sonderfunktionen.SpaltenIndex(_formHaupt, "Id", true);
      if (idx == -1)
      {
        MessageBox.Show("Konnte Spaltenindex der Spalte \"Id\" nicht ermitteln");
        return false;
      }

      int anzahl = _formHaupt.m_DataGrid.SelectedRows.Count;
      if (anzahl == 0)
      {
        MessageBox.Show("Bitte markieren Sie mindestens einen Datensatz");
        return false;
      }

      // Sized to the selection count, since one entry is added per selected row.
      System.Collections.Generic.List<string> nummern = new System.Collections.Generic.List<string>(anzahl);
      foreach (System.Windows.Forms.DataGridViewRow row in _formHaupt.m_DataGrid.SelectedRows)
      {
        nummern.Add(row.Cells[idx].Value.ToString());
      }

      new RennoLix.IsybauXmlUebertragung(nummern, _formHaupt)
      {
        VerbindungsString = _verbindungsString,
      }.UebertrageIsybauBefahrungen();

      return true;
    }
  }
}
