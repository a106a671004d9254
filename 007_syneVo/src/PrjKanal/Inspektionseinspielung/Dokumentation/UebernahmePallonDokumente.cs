/*
 * Imports inspection video links from one or more Pallon Excel workbooks into the document
 * management of the active table, which holds either Haltungen or Schächte. Ausfuehren runs the
 * steps in order: file selection, settings, reading the workbooks, collecting the object numbers
 * in the main grid, then writing the links. Each link is attached to its object unless it is
 * already attached or the object is not in the grid. Those two skip lists feed the summary box and
 * a colored log window. When an error has already been shown to the user, _fehlerBereitsGezeigt
 * stops the outer handler from showing it again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SYVELIO;
using syneVo;
using ClosedXML.Excel;

namespace PrjKanal.Inspektionseinspielung.Dokumentation
{
    public class UebernahmePallonDokumente
    {
  private FormHaupt _formHaupt;
  /// <summary>
  /// Set just before a rethrow whose message was already shown, so the catch in Ausfuehren stays
  /// silent.
  /// </summary>
  private bool _fehlerBereitsGezeigt;
  private List<string> _importDateien;
  private List<PallonBefahrungsinfo> _befahrungsinfos;
  /// <summary>
  /// Both skip lists hold object numbers, not links, and are created only when null, so they keep
  /// their entries across runs on the same instance.
  /// </summary>
  private List<string> _hyperlinksSchonVorhanden;
  private List<string> _hyperlinksNichtUebernommenWeilKeinObjekt;
  private HashSet<string> _vorhandeneObjekte;
  /// <summary>
  /// Column and row numbers are 1-based ClosedXML indexes; InitialisiereImport may override these
  /// defaults from settings.
  /// </summary>
  private int _spalteAufnahme = 1;
  private int _spalteObjekt = 2;
  private int _spalteDatum = 7;
  private int _zeileUeberschrift = 4;
  private string _nameTabellenblatt = "Untersuchungen (Haltungen)";

  public UebernahmePallonDokumente(FormHaupt formHaupt) => this._formHaupt = formHaupt;

  public bool Ausfuehren()
  {
    try
    {
      // A cancelled file dialog ends the run with false before any settings or spreadsheets are
      // touched.
      if (!this.SetzeImportdateien())
        return false;
      this.InitialisiereImport();
      if (this._formHaupt.SplashScreenManager.IsSplashFormVisible)
        this._formHaupt.SplashScreenManager.CloseWaitForm();
      this._formHaupt.SplashScreenManager.ShowWaitForm();
      this._formHaupt.SplashScreenManager.SetWaitFormCaption("Dokumentenübernahme aus Pallon");
      this._formHaupt.SplashScreenManager.SetWaitFormDescription("Lese Pallon-Datei(en)");
      this.LiesExceldateien();
      // With no linked rows found, the run counts as successful, and no summary or log is shown.
      if (this._befahrungsinfos.Count == 0)
      {
        if (this._formHaupt.SplashScreenManager.IsSplashFormVisible)
          this._formHaupt.SplashScreenManager.CloseWaitForm();
        return true;
      }
      this.ErmittleVorhandeneObjekte();
      int anzahlUebernommen = this.SchreibeInDokumentenverwaltung();
      if (this._formHaupt.SplashScreenManager.IsSplashFormVisible)
        this._formHaupt.SplashScreenManager.CloseWaitForm();
      // Example: 3 of 5 rows taken gives "3 von 5 Untersuchungen übernommen."; with exactly one
      // row the plural ending is left off.
      string text = string.Format("{0} von {1} Untersuchung{2} übernommen.", anzahlUebernommen, this._befahrungsinfos.Count, this._befahrungsinfos.Count != 1 ? "en" : "");
      if (this._hyperlinksSchonVorhanden?.Count > 0)
        text += string.Format("\n{0} Hyperlink{1} bereits zugewiesen.", this._hyperlinksSchonVorhanden.Count, this._hyperlinksSchonVorhanden.Count != 1 ? "s" : "");
      if (this._hyperlinksNichtUebernommenWeilKeinObjekt?.Count > 0)
      {
        // Picks the German article for the table name: "der" for Schacht, "die" for any other
        // table.
        string artikel = this._formHaupt.m_TabellenInfo.Bezeichner == "Schacht" ? "der" : "die";
        text += string.Format("\n{0} nicht übernommen, weil {1} {2} dazu nicht vorhanden ist.", this._hyperlinksNichtUebernommenWeilKeinObjekt.Count, artikel, this._formHaupt.m_TabellenInfo.Bezeichner);
      }
      // The warning icon appears only when some links were dropped because their object was
      // missing; already attached links alone keep the information icon.
      MessageBox.Show(text, "Ergebnis Pallon-Übernahme", MessageBoxButtons.OK, (this._hyperlinksNichtUebernommenWeilKeinObjekt?.Count ?? 0) == 0 ? MessageBoxIcon.Asterisk : MessageBoxIcon.Exclamation);
      this.ZeigeLogFenster();
      return true;
    }
    catch (Exception ex)
    {
      if (this._formHaupt.SplashScreenManager.IsSplashFormVisible)
        this._formHaupt.SplashScreenManager.CloseWaitForm();
      // Errors already reported by a helper are not shown a second time.
      if (!this._fehlerBereitsGezeigt)
        MessageBox.Show(ex.Message);
      return false;
    }
  }

  /// <summary>
  /// Loads optional column and row numbers from the general settings and picks the worksheet name
  /// from the table type.
  /// </summary>
  private void InitialisiereImport()
  {
    string str = string.Empty;
    this._nameTabellenblatt = this._formHaupt.m_TabellenInfo.Bezeichner == "Schacht" ? "Untersuchungen (Schächte)" : "Untersuchungen (Haltungen)";
    // int.TryParse writes 0 to the field when it fails, so an unparsable setting such as "abc"
    // must be reset to the default; a missing setting leaves the field as it was.
    if (this._formHaupt.GibParAllg("Pallon Befahrungsimport > Spalte Aufnahme", ref str, false) && !int.TryParse(str, out this._spalteAufnahme))
      this._spalteAufnahme = 1;
    if (this._formHaupt.GibParAllg("Pallon Befahrungsimport > Spalte Objekt", ref str, false) && !int.TryParse(str, out this._spalteObjekt))
      this._spalteObjekt = 2;
    if (this._formHaupt.GibParAllg("Pallon Befahrungsimport > Spalte Datum", ref str, false) && !int.TryParse(str, out this._spalteDatum))
      this._spalteDatum = 7;
    // Inverted form of the checks above: return if the setting is absent or parses, otherwise
    // restore the default of 4.
    if (!this._formHaupt.GibParAllg("Pallon Befahrungsimport > Zeile Überschrift", ref str, false) || int.TryParse(str, out this._zeileUeberschrift))
      return;
    this._zeileUeberschrift = 4;
  }

  /// <summary>
  /// Fills the set of object numbers present in the main grid, looking them up in the number column
  /// that matches the table type.
  /// </summary>
  private void ErmittleVorhandeneObjekte()
  {
    if (this._vorhandeneObjekte == null)
      this._vorhandeneObjekte = new HashSet<string>();
    string name = this._formHaupt.m_TabellenInfo.Bezeichner == "Haltung" ? "Haltungsnummer" : (this._formHaupt.m_TabellenInfo.Bezeichner == "Schacht" ? "Schachtnummer" : "Nummer");
    int index = Sonderfunktionen.SpaltenIndex(this._formHaupt, name, false);
    // Without the number column no object can be matched, so the run is aborted after the user has
    // been told.
    if (index == -1)
    {
      MeldungsFenster.Zeigen("Kann Spalte '" + name + "' nicht finden!");
      this._fehlerBereitsGezeigt = true;
      throw new Exception("Bezeichnerfeld");
    }
    // Duplicate numbers in the grid collapse to one entry in the HashSet.
    foreach (DataGridViewRow row in this._formHaupt.m_DataGrid.Rows.Cast<DataGridViewRow>().Where<DataGridViewRow>(row => row.Index != -1))
      this._vorhandeneObjekte.Add(row.Cells[index].Value.ToString());
  }

  /// <summary>
  /// Lets the user select several .xlsx files; returns false on cancel.
  /// </summary>
  private bool SetzeImportdateien()
  {
    using (OpenFileDialog openFileDialog = new OpenFileDialog())
    {
      openFileDialog.Title = "Pallon Befahrungsdatei öffnen";
      openFileDialog.RestoreDirectory = true;
      openFileDialog.CheckFileExists = true;
      openFileDialog.Multiselect = true;
      openFileDialog.Filter = "Excel-Dateien (*.xlsx)|*.xlsx";
      if (openFileDialog.ShowDialog() != DialogResult.OK)
        return false;
      this._importDateien = openFileDialog.FileNames.ToList<string>();
      return true;
    }
  }

  /// <summary>
  /// Adds one entry per linked spreadsheet row from every chosen file to a single shared list.
  /// </summary>
  private void LiesExceldateien()
  {
    if (this._befahrungsinfos == null)
      this._befahrungsinfos = new List<PallonBefahrungsinfo>();
    foreach (string importDatei in this._importDateien)
    {
      // The workbook is opened from a temporary copy, not from the selected path.
      string str = Path.ChangeExtension(Path.GetTempFileName(), ".xlsx");
      try
      {
        File.Copy(importDatei, str, true);
        using (XLWorkbook xlWorkbook = new XLWorkbook(str))
        {
          // Starts on the header row; the loop steps down before reading, so the header itself is
          // never read.
          IXLRow row = xlWorkbook.Worksheet(this._nameTabellenblatt).Row(this._zeileUeberschrift);
          do
          {
            // The end test runs after the row is handled, so the first row with an empty object
            // cell is still checked for a link before the loop stops.
            row = row.RowBelow();
            // Rows without a hyperlink in the recording column are skipped but do not end the
            // loop.
            if (row.Cell(this._spalteAufnahme).HasHyperlink)
            {
              string aufnahme = row.Cell(this._spalteAufnahme).GetString().Trim();
              string hyperlink = row.Cell(this._spalteAufnahme).GetHyperlink().ExternalAddress.ToString();
              string objekt = row.Cell(this._spalteObjekt).GetString().Trim();
              string inspektionsdatum = row.Cell(this._spalteDatum).GetString().Trim();
              this._befahrungsinfos.Add(new PallonBefahrungsinfo()
              {
                Aufnahme = aufnahme,
                Hyperlink = hyperlink,
                Inspektionsdatum = inspektionsdatum,
                Objekt = objekt
              });
            }
          }
          while (!row.Cell(this._spalteObjekt).IsEmpty());
          continue;
        }
      }
      catch (ArgumentException ex)
      {
        // ArgumentException is shown here, flagged and rethrown; other exceptions go to the
        // handler in Ausfuehren unshown.
        MessageBox.Show(ex.Message);
        this._fehlerBereitsGezeigt = true;
        throw;
      }
      finally
      {
        // Errors while deleting the temporary copy are ignored so that they never replace the real
        // result.
        try
        {
          File.Delete(str);
        }
        catch
        {
        }
      }
    }
  }

  /// <summary>
  /// Attaches each collected link to its object and returns how many were taken over.
  /// </summary>
  private int SchreibeInDokumentenverwaltung()
  {
    int anzahl = 0;
    string bezeichner = this._formHaupt.m_TabellenInfo.Bezeichner;
    try
    {
      if (this._hyperlinksSchonVorhanden == null)
        this._hyperlinksSchonVorhanden = new List<string>();
      if (this._hyperlinksNichtUebernommenWeilKeinObjekt == null)
        this._hyperlinksNichtUebernommenWeilKeinObjekt = new List<string>();
      FormDokuVwg formDokuVwg = new FormDokuVwg(this._formHaupt);
      foreach (PallonBefahrungsinfo befahrungsinfo in this._befahrungsinfos)
      {
        // The key "[Bezeichner: Objekt]", for example "[Haltung: 4711]", is the same form that is
        // used below to attach the document.
        if (formDokuVwg.IstHyperlinkAnObjektVorhanden(befahrungsinfo.Hyperlink, "[" + bezeichner + ": " + befahrungsinfo.Objekt + "]"))
        {
          this._hyperlinksSchonVorhanden.Add(befahrungsinfo.Objekt);
        }
        else
        {
          // Objects missing from the grid are logged and skipped.
          if (!this._vorhandeneObjekte.Contains(befahrungsinfo.Objekt))
          {
            this._hyperlinksNichtUebernommenWeilKeinObjekt.Add(befahrungsinfo.Objekt);
            continue;
          }
          this._formHaupt.SplashScreenManager.SetWaitFormDescription("Übernehme Untersuchung für " + bezeichner + " " + befahrungsinfo.Objekt);
          IEnumerable<string> externeLinks = new string[1]
          {
            befahrungsinfo.Hyperlink
          };
          List<string> beschreibungen = new List<string>(1);
          beschreibungen.Add("Inspektion vom " + befahrungsinfo.Inspektionsdatum);
          string objektId = "[" + bezeichner + ": " + befahrungsinfo.Objekt + "]";
          List<string> kategorien = new List<string>(1);
          kategorien.Add("Inspektionsvideo - externer Link");
          formDokuVwg.DokumenteHinzufuegen(externeLinks, beschreibungen, objektId, null, kategorien);
          // The count rises by one and then drops by the current number of entries in
          // FehlerhafteDokumente.
          ++anzahl;
          anzahl -= formDokuVwg.FehlerhafteDokumente.Count;
        }
      }
      if (this._formHaupt.SplashScreenManager.IsSplashFormVisible)
        this._formHaupt.SplashScreenManager.CloseWaitForm();
      return anzahl;
    }
    catch (Exception ex)
    {
      // On failure, the count reached so far is still returned, so Ausfuehren goes on to show its
      // summary.
      if (this._formHaupt.SplashScreenManager.IsSplashFormVisible)
        this._formHaupt.SplashScreenManager.CloseWaitForm();
      MessageBox.Show(ex.Message);
      return anzahl;
    }
  }

  /// <summary>
  /// Opens a non-modal text window listing skipped object numbers, but only when at least one skip
  /// list has entries.
  /// </summary>
  private void ZeigeLogFenster()
  {
    if ((this._hyperlinksNichtUebernommenWeilKeinObjekt?.Count ?? 0) == 0)
    {
      if ((this._hyperlinksSchonVorhanden?.Count ?? 0) == 0)
        return;
    }
    FormTextEditor formTextEditor = new FormTextEditor();
    formTextEditor.m_FormHaupt = this._formHaupt;
    formTextEditor.Text = "Übernahmeprotokoll Pallon-Befahrungen";
    formTextEditor.Show();
    // Reaching this point means SchreibeInDokumentenverwaltung ran and created both lists, so
    // neither is null.
    if (this._hyperlinksSchonVorhanden.Count != 0)
    {
      Color sandyBrown = Color.SandyBrown;
      formTextEditor.SchreibeText("Folgende Untersuchungen wurden nicht übernommen, weil sie schon in der Dokumentenverwaltung vorhanden sind:");
      foreach (string str in this._hyperlinksSchonVorhanden)
        formTextEditor.SchreibeZeile(str ?? "", sandyBrown);
    }
    if (this._hyperlinksNichtUebernommenWeilKeinObjekt.Count != 0)
    {
      // The blank-line separator is written only when both sections appear.
      if (this._hyperlinksSchonVorhanden.Count != 0)
        formTextEditor.SchreibeText("\n\n");
      Color firebrick = Color.Firebrick;
      formTextEditor.SchreibeText("Folgende Untersuchungen wurden nicht übernommen, weil für sie kein Objekt vorhanden ist:");
      foreach (string str in this._hyperlinksNichtUebernommenWeilKeinObjekt)
        formTextEditor.SchreibeZeile(str ?? "", firebrick);
    }
  }
    }

    /// <summary>
    /// Holds the data read from one linked spreadsheet row.
    /// </summary>
    internal class PallonBefahrungsinfo
    {
  public string Hyperlink { get; set; }

  public string Aufnahme { get; set; }

  public string Objekt { get; set; }

  public string Inspektionsdatum { get; set; }
    }
}
