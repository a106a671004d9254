/*
 * Lets the user map table columns to name, comment, east and north, then exports the main form's
 * current table query, narrowed by the grid filter, as a CSV file through ExcelXMLSchreiben. On
 * load the dialog is optionally reshaped for the Logiball variant, which adds a category box and
 * uses other column names, a semicolon separator and UTF-16 output. The combos are then filled
 * from the main form's field map, and likely fields are preselected by name. Change handlers copy
 * each choice into fields. OK checks that a path, and in Logiball mode a category, is set, then
 * SchreibeCsv runs and closes the form.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Drawing;

using syneVo;

using SYVELIO;

namespace TelbeNia
{
  public partial class FormTelbeNiaNaviCsvExport : Form
  {
    #region Variablen

    /// <summary>
    /// Stays false unless ErzeugeCsv reports success, so a failed connection or an exception leaves
    /// it false.
    /// </summary>
    bool _ergebnis;
    public bool Ergebnis { get { return _ergebnis; } private set { _ergebnis = value; } }

    private FormHaupt _formHaupt;

    /// <summary>
    /// Maps display text (the alias, or the field name when the alias is empty) to the column name;
    /// the combo handlers look up by display text, and a duplicate display text makes Add throw.
    /// </summary>
    Dictionary<string, string> _felder;
    string _ostFeld;
    string _nordFeld;
    string _bezeichner;
    string _kommentar;
    string _kategorie;
    string _speicherort;
    private readonly bool _alsLogiballImport;

    /// <summary>
    /// Created only in PasseDialogAn, so these stay null outside Logiball mode.
    /// </summary>
    Control _lblKategorie;
    Control _tbKategorie;

    #endregion


    #region Konstruktor

    public FormTelbeNiaNaviCsvExport(FormHaupt formHaupt, bool alsLogiballImport)
    {
      InitializeComponent();

      _formHaupt = formHaupt;
      _alsLogiballImport = alsLogiballImport;
    }

    #endregion


    #region Ereignisbehandlung

    private void FormTelbeNiaNaviCsvExport_Load(object sender, EventArgs e)
    {
      if (_alsLogiballImport)
        PasseDialogAn();

      BefuelleFelder();
    }

    /// <summary>
    /// Adds a category row on top by moving every existing group control down 41 px, the pitch
    /// between the combos (42 to 83). The new controls are added after the loop so they keep the
    /// old name-row position.
    /// </summary>
    private void PasseDialogAn()
    {
      _lblKategorie = new Label();
      _lblKategorie.Text = "Kategorie";
      _lblKategorie.Location = lblName.Location;
      _lblKategorie.Size = _lblKategorie.PreferredSize;

      _tbKategorie = new TextBox();
      _tbKategorie.Location = _auswahlFeldName.Location;
      _tbKategorie.Size = _auswahlFeldName.Size;
      _tbKategorie.TextChanged += _tbKategorie_TextChanged;

      // The designer fixes MinimumSize and MaximumSize to the same value, so the maximum must grow
      // before Height can.
      MaximumSize = new Size(MaximumSize.Width, MaximumSize.Height + 41);
      Height += 41;
      Text = "Logiball CSV Export";

      groupBox1.Height += 41;

      foreach (Control c in groupBox1.Controls)
        c.Location = new Point(c.Location.X, c.Location.Y + 41);

      groupBox1.Controls.Add(_lblKategorie);
      groupBox1.Controls.Add(_tbKategorie);
    }

    private void BefuelleFelder()
    {
      if (_felder == null)
        _felder = new Dictionary<string, string>();

      // Belege Feldauswahlcombo mit allen im DataGrid dargestellten Feldern

      foreach (DictionaryEntry de in _formHaupt.m_MapFeldInfo)
      {
        var name = de.Key as string;
        var info = de.Value as FeldInfo;

        // The identifier field is taken even when hidden. The east and north guesses go by name
        // prefix, and a later match overwrites an earlier one.
        if (info.sichtbar || _formHaupt.m_TabellenInfo.BezeichnerFeld == name)
        {
          _felder.Add(string.IsNullOrEmpty(info.FeldAlias) ? info.FeldName : info.FeldAlias, name);

          if (_formHaupt.m_TabellenInfo.BezeichnerFeld == name)
            _bezeichner = name;
          else if (Regex.IsMatch(name, @"^(rechts|xa|ost)", RegexOptions.IgnoreCase))
            _ostFeld = name;
          else if (Regex.IsMatch(name, @"^(hoch|ya|nord)", RegexOptions.IgnoreCase))
            _nordFeld = name;
        }
      }
            
      // Combo-Listen befüllen und sortiert danach füllen

      _auswahlFeldName.BeginUpdate();
      _auswahlFeldKommentar.BeginUpdate();
      _auswahlFeldOst.BeginUpdate();
      _auswahlFeldNord.BeginUpdate();

      // The leading empty entry lets the comment be left unset; it maps to an empty _kommentar.
      _auswahlFeldKommentar.Items.Add(string.Empty);

      foreach (var name in _felder.Keys.OrderBy(e => e))
      {
        _auswahlFeldName.Items.Add(name);
        _auswahlFeldKommentar.Items.Add(name);
        _auswahlFeldOst.Items.Add(name);
        _auswahlFeldNord.Items.Add(name);
      }

      _auswahlFeldName.EndUpdate();
      _auswahlFeldKommentar.EndUpdate();
      _auswahlFeldOst.EndUpdate();
      _auswahlFeldNord.EndUpdate();

      // Setting Text on a DropDownList selects the matching item, which raises
      // SelectedIndexChanged and stores the column name again.
      if (!string.IsNullOrEmpty(_bezeichner))
        _auswahlFeldName.Text = _felder.Where(f => f.Value == _bezeichner).First().Key;

      if (!string.IsNullOrEmpty(_ostFeld))
        _auswahlFeldOst.Text = _felder.Where(f => f.Value == _ostFeld).First().Key;

      if (!string.IsNullOrEmpty(_nordFeld))
        _auswahlFeldNord.Text = _felder.Where(f => f.Value == _nordFeld).First().Key;

      // Raises _tbKategorie_TextChanged, so _kategorie starts as the table's Bezeichner.
      if (_alsLogiballImport)
        _tbKategorie.Text = _formHaupt.m_TabellenInfo.Bezeichner;
    }

    private void SchreibeCsv()
    {
      var sql = _formHaupt.m_TabellenInfo.SQL;

      if (!string.IsNullOrEmpty(_formHaupt.DataGridFilterSQL))
      {
        // Wraps the base query as a subquery so the grid filter applies to its output columns.
        sql = $"\r\nSELECT \r\n  * \r\nFROM \r\n  ({sql})\r\nWHERE \r\n  {_formHaupt.DataGridFilterSQL}";
      }
      var excelWriter = new ExcelXMLSchreiben();

      try
      {
        if (!_formHaupt.SplashScreenManager.IsSplashFormVisible)
        {
          _formHaupt.SplashScreenManager.ShowWaitForm();
          _formHaupt.SplashScreenManager.SetWaitFormCaption("CSV-Export");
          _formHaupt.SplashScreenManager.SetWaitFormDescription("Exportiere Daten");
        }

        var dbFactory = _formHaupt.m_DB;
        // Exports on a cloned factory with its own connection; if connecting fails the method
        // returns without a message, but finally still closes the form.
        excelWriter.EinDBFactory = dbFactory.Klonen();

        if (!excelWriter.EinDBFactory.Verbinden(dbFactory.Provider, dbFactory.VerbindungsString))
          return;

        // Turns _kommentar from a column name into an SQL expression: BEMERKUNG becomes
        // "BEMERKUNG", and no selection becomes NULL, so the CASE adds nothing to name.
        if (string.IsNullOrEmpty(_kommentar))
          _kommentar = "NULL";
        else
          _kommentar = "\"" + _kommentar + "\"";

        var langKey = _alsLogiballImport ? "XPOS" : "laenge";
        var breitKey = _alsLogiballImport ? "YPOS" : "breite";
        // Doubles single quotes for the SQL literal, e.g. O'Neil becomes 'O''Neil'.
        var category = _alsLogiballImport ? $"'{_kategorie.Replace("'", "''")}' AS CATEGORY_NAME, " : string.Empty;
        var label = _alsLogiballImport ? $"\"{_bezeichner}\" AS MAP_LABEL, " : string.Empty;


        // Coordinates are converted in the database and rounded to 7 decimals; rows with no east
        // value are dropped, and the output is sorted by the identifier column.
        var exportSql = $@"
SELECT 
  {category}
  {label}
  round(lorbevel_sachinfo.transformation.utm_nach_wgs84_laenge(""{_ostFeld}"", ""{_nordFeld}""), 7) AS {langKey}, 
  round(lorbevel_sachinfo.transformation.utm_nach_wgs84_breite(""{_ostFeld}"", ""{_nordFeld}""), 7) AS {breitKey},
  ""{_bezeichner}"" || CASE 
                         WHEN {_kommentar} IS NOT NULL 
                         THEN ' ' || {_kommentar} 
                       END AS name, 
  {_kommentar} AS kommentar 
FROM 
  ({sql})
WHERE 
  ""{_ostFeld}"" IS NOT NULL 
ORDER BY 
  ""{_bezeichner}""  ";

        excelWriter.EinSQL = exportSql;
        excelWriter.EinDateiName = _speicherort;
        // Logiball output is UTF-16 (UnicodeEncoding); the default is code page 1252.
        excelWriter.Encoding = _alsLogiballImport ? new UnicodeEncoding() : Encoding.GetEncoding(1252);

        if (_alsLogiballImport)
          excelWriter.CsvTrenner = ';';

        using (new WarteMausZeiger(this))
        {
          _ergebnis = excelWriter.ErzeugeCsv(false);
        }
      }
      catch (Exception ex)
      {
        // The wait form is closed here before the message box; finally checks visibility again, so
        // it is not closed twice.
        if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
          _formHaupt.SplashScreenManager.CloseWaitForm();

        MessageBox.Show(ex.Message);
        _ergebnis = false;
      }
      finally
      {
        if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
          _formHaupt.SplashScreenManager.CloseWaitForm();

        // Closing in finally means the dialog closes after success and failure alike; callers read
        // Ergebnis.
        Close();
      }
    }

    private void btnDateiSpeichern_Click(object sender, EventArgs e)
    {
      using (var dlg = new SaveFileDialog())
      {
        dlg.RestoreDirectory = true;
        dlg.AddExtension = true;
        dlg.CheckPathExists = true;
        dlg.DefaultExt = ".csv";
        dlg.Filter = "Comma-separated values (*.csv)|*.csv|Alle Dateien (*.*)|*.*";
        // Suggests the table's Bezeichner as the file name.
        dlg.FileName = _formHaupt.m_TabellenInfo.Bezeichner + ".csv";

        var ergebnis = dlg.ShowDialog();

        if (ergebnis != DialogResult.OK)
          return;
        
        _speicherort = dlg.FileName;
        // This also raises _tbDateiPfad_TextChanged, which stores the same path again.
        _tbDateiPfad.Text = _speicherort;
      }
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      if (string.IsNullOrEmpty(_speicherort))
      {
        // Cancel in the prompt closes the whole dialog; OK returns to editing.
        var ergebnis = MessageBox.Show("Bitte wählen Sie einen Speicherort für die Datei", "Speicherort fehlt", 
                                       MessageBoxButtons.OKCancel);

        if (ergebnis == DialogResult.Cancel)
          Close();

        return;
      }

      if (_alsLogiballImport && string.IsNullOrEmpty(_kategorie))
      {
        var ergebnis = MessageBox.Show("Bitte geben Sie eine Kategorie an", "Kategorie fehlt",
                                        MessageBoxButtons.OKCancel);

        if (ergebnis == DialogResult.Cancel)
          Close();

        return;
      }

      SchreibeCsv();
    }

    private void _auswahlFelder_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Dispatches on the control's Name, so renaming a combo in the designer silently skips its
      // case.
      var cbName = (sender as ComboBox).Name;

      switch (cbName)
      {
        case "_auswahlFeldName":
          // The indexer throws for text that is not a key; DropDownList limits Text to the listed
          // items.
          _bezeichner = _felder[_auswahlFeldName.Text];
          break;

        case "_auswahlFeldKommentar":
          _kommentar = string.IsNullOrEmpty(_auswahlFeldKommentar.Text) ? string.Empty : _felder[_auswahlFeldKommentar.Text];
          break;

        case "_auswahlFeldOst":
          _ostFeld = _felder[_auswahlFeldOst.Text];
          break;

        case "_auswahlFeldNord":
          _nordFeld = _felder[_auswahlFeldNord.Text];
          break;

      }
    }

    private void _tbDateiPfad_TextChanged(object sender, EventArgs e)
    {
      // Typing a path by hand also sets the target, so the save dialog is optional.
      _speicherort = _tbDateiPfad.Text;
    }

    private void _tbKategorie_TextChanged(object sender, EventArgs e)
    {
      _kategorie = _tbKategorie.Text;
    }

    private void FormTelbeNiaNaviCsvExport_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Disposes the form as soon as it closes, so it cannot be shown again afterwards.
      this.Dispose();
    }


    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion
  }
}
