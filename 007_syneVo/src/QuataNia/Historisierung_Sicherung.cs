/*
 * Gives the main form's currently loaded table history, archive, snapshot and initialization
 * functions. Each public entry point first checks the main grid's mode or selection. It then opens
 * its own connections: Init opens the main database, the history data source and a parameter
 * database whose password comes encrypted from the application config. Next it loads data into
 * fields, builds a modal form and shows it, then calls VerbindungenSchliessen. An OK result from
 * the history, archive and all-changes dialogs reloads the main table. Progress goes to optional
 * bar and label properties, and log entries go to a time-stamped file in the temp folder.
 */
using SYVELIO;
using syneVo;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using StringVerschluesselung;

#nullable disable
namespace QuataNia
{
  public partial class Historisierung_Sicherung
  {
    private string m_UDVBezeichnerPfad = "";
    private string m_UDVBezeichner = "";
    private string m_SQLBezeichnerPfad = "";
    private string m_MDBParaPfad = "";
    private string m_JetProvider = "";
    private string m_DBBenutzer = "";
    private string m_AlleTrenner = "|/->;,.+#";
    private string m_Trenner = "";
    private string m_AngezeigterFeldAlias = "";
    private System.Windows.Forms.Form m_FormInstallation;
    private System.Windows.Forms.GroupBox m_Parameter;
    private System.Windows.Forms.Label m_lblPraefixHist;
    private System.Windows.Forms.Label m_lblTabelleHist;
    private System.Windows.Forms.TextBox m_tbTabelleHist;
    private System.Windows.Forms.Label m_lblPraefixArchiv;
    private System.Windows.Forms.Label m_lblTabelleArchiv;
    private System.Windows.Forms.TextBox m_tbTabelleArchiv;
    private System.Windows.Forms.Label m_lblPraefixSchnappschuesse;
    private System.Windows.Forms.Label m_lblTabelleSchnappschuesse;
    private System.Windows.Forms.TextBox m_tbTabelleSchnappschuesse;
    private System.Windows.Forms.Button m_btnOK;
    private System.Windows.Forms.Button m_btnAbbrechen;
    private System.Windows.Forms.PictureBox m_Logo;
    private FormHaupt m_FormHaupt;
    private System.Windows.Forms.Form m_frmHistorisierung;
    private System.Windows.Forms.Button m_btnHistorieWertUebernehmen;
    private System.Windows.Forms.DataGridView m_dgHist;
    private System.Windows.Forms.Form m_frmArchiv;
    private System.Windows.Forms.Button m_btnArchivWiederherstellen;
    private System.Windows.Forms.DataGridView m_dgArchiv;
    private System.Windows.Forms.Form m_frmSchnappschuesse;
    private System.Windows.Forms.DataGridView m_dgSchnappschuesse;
    private System.Windows.Forms.GroupBox m_gbSchnappschuesse;
    private System.Windows.Forms.Panel m_pnlSchnappschuesse;
    private System.Windows.Forms.Button m_bnDokuVwg;
    private System.Windows.Forms.ToolTip m_ttBnDokuVwg;
    private System.Windows.Forms.Button m_bnDokuStruktur;
    private System.Windows.Forms.ToolTip m_ttBnDokuStruktur;
    private System.Windows.Forms.Form m_frmAlleDaten;
    private System.Windows.Forms.Button m_btnAlleDatenWiederherstellen;
    private System.Windows.Forms.DataGridView m_dgAlleDaten;
    private System.Windows.Forms.ToolTip m_ttBtnAlleDatenWiederherstellen;
    private FormDokuVwg m_FormDoku;
    private bool m_fgSYVELIO;
    private string m_LogDatei;
    private Log m_Log;
    private bool m_fgZeigeLog;
    private bool m_fgLogAngezeigt;
    private SYVELIO.DB m_DBPara;
    private DBFactory m_DB;
    private DBMS m_DBMS;
    private string m_SubSQLAlias;
    private bool m_fgDBMSAlternativ;
    private bool m_fgBasisVersion;
    private string m_Datenquelle;
    private string m_DatenQuellenNameHist;
    private string m_DatenQuellenNameReferenz;
    private DBFactory m_DBHist;
    private DBFactory m_DBReferenz;
    private DBMS m_DBMSHist;
    private DBMS m_DBMSReferenz;
    private string m_DatenquelleHist = "";
    private List<FormHaupt.DatensatzHist> m_Daten;
    private string m_DatensatzId;
    private string m_FeldAlias;
    private string m_FeldName;
    private bool m_fgHistMitMillisec = true;
    private List<string> m_SQLs;
    private List<Historisierung_Sicherung.SchnappschussDaten> m_Schnappschuesse;
    private List<Historisierung_Sicherung.Archivwert> m_Archivwerte;
    private List<Historisierung_Sicherung.HierarchieDaten> m_Hierarchien;
    private bool m_fgHierarchie;
    private bool m_fgReferenz;
    private System.Windows.Forms.Form m_Form;
    private DataGridView m_Grid;
    private TabellenInfo m_TI;
    private FeldInfo m_FI;
    private Hashtable m_MapFeldInfo;
    private Color m_FarbeRot = Color.FromArgb(byte.MaxValue, 179, 179);
    private Color m_FarbeGelb = Color.FromArgb(byte.MaxValue, 255, 157);
    private Color m_FarbeGruen = Color.FromArgb(125, byte.MaxValue, 190);
    private Color m_FarbeBlau = Color.FromArgb(204, 230, byte.MaxValue);
    private bool m_fgDebug;
    private string m_SchluesselwertFeldTyp = "String";
    private bool m_fgZIPErstellen = true;

    /// <summary>
    /// Optional progress targets, all set to null by the constructor; InitialisiereDatensaetze
    /// assigns the tool strip pair from the main form before reporting progress.
    /// </summary>
    public ToolStripProgressBar EinToolStripProgressBar { get; set; }

    public ToolStripLabel EinToolStripLabel { get; set; }

    public ProgressBar EinProgressBar { get; set; }

    public Label EinTabellenLabel { get; set; }

    /// <summary>
    /// Sets up only what needs no database: the marker flag, the owner form and a log file at info
    /// level. Connections are opened later, per operation, by Init or ParaDBVerbinden.
    /// </summary>
    public Historisierung_Sicherung(FormHaupt frmHaupt)
    {
      this.m_fgSYVELIO = false;
      // The flag is raised only when one of two fixed marker files exists; nothing in this part of
      // the class reads it afterwards.
      if (File.Exists("X:\\CyraRia\\_Verwaltung\\[-CyraRia Identifikation SYVELIO-].txt") || File.Exists("X:\\SYVELIO Systemhaus\\CyraRia\\Verwaltung\\[-CyraRia Identifikation SYVELIO-].txt"))
        this.m_fgSYVELIO = true;
      this.m_FormHaupt = frmHaupt;
      // The name carries year, month, day, hour, minute and second, each padded to two digits
      // except the year. Instances created in different seconds therefore write to different
      // files.
      this.m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("Historisierung{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
      this.m_Log = new Log(this.m_LogDatei, Log.Stufe.info);
      this.m_fgZeigeLog = false;
      this.m_fgLogAngezeigt = false;
      this.EinToolStripProgressBar = null;
      this.EinToolStripLabel = null;
      this.EinProgressBar = null;
      this.EinTabellenLabel = null;
    }

    /// <summary>
    /// Opens the three connections an operation needs, stopping at the first failure with a message
    /// and false; callers then call VerbindungenSchliessen themselves. The main connection is a new
    /// DBFactory that copies the main form's connection string and provider, so queries here do not
    /// share the main form's connection object.
    /// </summary>
    private bool Init()
    {
      this.m_DB = new DBFactory();
      this.m_DB.VerbindungsString = this.m_FormHaupt.m_DB.VerbindungsString;
      this.m_DB.Provider = this.m_FormHaupt.m_DB.Provider;
      this.m_DBMS = this.m_FormHaupt.m_DBMS;
      try
      {
        this.m_DB.Verbinden(this.m_DB.Provider, this.m_DB.VerbindungsString);
      }
      catch (Exception ex)
      {
        MeldungsFenster.Zeigen(string.Format("Verbindung zur Datenbank fehlgeschlagen!\r\n\r\nAusnahme:\r\n{0}\r\n", ex.ToString()));
        return false;
      }
      // The name is preset because DatenQuelleVerbinden takes it by ref and may overwrite it,
      // together with m_DBHist and m_DBMSHist.
      this.m_DatenQuellenNameHist = this.m_FormHaupt.m_TabellenInfo.Datenquelle_Historisierung;
      this.m_DatenQuellenNameReferenz = "";
      this.m_DBHist = new DBFactory();
      this.m_DBReferenz = new DBFactory();
      if (!this.m_FormHaupt.DatenQuelleVerbinden(this.m_FormHaupt.m_TabellenInfo.Datenquelle_Historisierung, ref this.m_DBHist, ref this.m_DBMSHist, ref this.m_DatenQuellenNameHist))
      {
        MeldungsFenster.Zeigen(string.Format("Verbindung mit Datenquelle '{0}' fehlgeschlagen!", this.m_FormHaupt.m_TabellenInfo.Datenquelle_Historisierung));
        return false;
      }
      // The parameter path must be copied before ParaDBVerbinden, because GibVerbindungsString
      // uses it as the data source.
      this.m_MDBParaPfad = this.m_FormHaupt.m_MDBParaPfad;
      if (this.ParaDBVerbinden())
        return true;
      MeldungsFenster.Zeigen(string.Format("Verbindung zur cvUDV MDB fehlgeschlagen!"));
      return false;
    }

    /// <summary>
    /// Creates a fresh parameter database object and fills m_JetProvider first, because the
    /// connection string is built from it. A failure while building the string is logged as
    /// critical and gives false; otherwise the result of Verbinden is returned.
    /// </summary>
    private bool ParaDBVerbinden()
    {
      this.m_DBPara = new SYVELIO.DB();
      OleDbDienste.GibJetOleDbProvider(out this.m_JetProvider);
      string VerbindungsString = string.Empty;
      try
      {
        VerbindungsString = this.GibVerbindungsString();
      }
      catch (Exception ex)
      {
        if (this.m_Log != null)
          this.m_Log.Eintrag(Log.Wichtigkeit.kritisch, string.Format("Verbindungsstring ermitteln fehlgeschlagen!\r\n\r\nAusnahme:\r\n{0}\r\n", ex.ToString()));
        return false;
      }
      return this.m_DBPara.Verbinden(VerbindungsString);
    }

    /// <summary>
    /// Reads the "PasswortParameterMdb" setting from the executing assembly's config file, decrypts
    /// it with TripleDes and composes a Jet OLE DB string from the provider, the parameter path and
    /// that password.
    /// </summary>
    private string GibVerbindungsString()
    {
      try
      {
        string str = TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
        return string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", this.m_JetProvider, this.m_MDBParaPfad, str);
      }
      catch (NullReferenceException)
      {
        MeldungsFenster.Zeigen("Verbindung zu cvUDV.mdb fehlgeschlagen! Gibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?");
        throw;
      }
    }

    /// <summary>
    /// Needs write mode and exactly one selected grid row whose "Name" cell names the data source.
    /// It connects to the parameter database, reads the DB user, connects to that data source and
    /// builds the installation form, then shows it modally. Outside write mode it only shows a
    /// message and returns true; every later failure returns false after closing connections.
    /// </summary>
    public bool OracleTabellenInstallieren()
    {
      if (this.m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
      {
        MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
        return true;
      }
      DataGridViewSelectedRowCollection selectedRowCollection = this.m_FormHaupt.m_DataGrid.SelectedRows;
      if (selectedRowCollection.Count != 1)
      {
        MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
        return false;
      }
      int SpaltenIndexId = Sonderfunktionen.SpaltenIndex(this.m_FormHaupt, "Name", true);
      if (SpaltenIndexId == -1)
      {
        MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
        return false;
      }
      this.m_Datenquelle = selectedRowCollection[0].Cells[SpaltenIndexId].Value.ToString().Trim();
      this.m_MDBParaPfad = this.m_FormHaupt.m_MDBParaPfad;
      if (!this.ParaDBVerbinden())
      {
        MeldungsFenster.Zeigen(string.Format("Verbindung zur cvUDV MDB fehlgeschlagen!"));
        this.VerbindungenSchliessen();
        return false;
      }
      if (!this.HoleDBBenutzer())
      {
        MeldungsFenster.Zeigen(string.Format("Der DB Benutzer konnte nicht ermittelt werden!"));
        this.VerbindungenSchliessen();
        return false;
      }
      if (!this.DatenQuelleVerbinden(this.m_Datenquelle))
      {
        MeldungsFenster.Zeigen(string.Format("Verbindung mit Datenquelle fehlgeschlagen!"));
        this.VerbindungenSchliessen();
        return false;
      }
      if (!this.FormInstallationAufbauen())
      {
        MeldungsFenster.Zeigen(string.Format("Die Form konnte nicht aufgebaut werden!"));
        this.VerbindungenSchliessen();
        return false;
      }
      // ShowDialog cannot be called on a form that is already visible, so the form is hidden
      // first. The same step comes before every ShowDialog call in this class.
      this.m_FormInstallation.Visible = false;
      this.m_FormInstallation.ShowDialog();
      this.VerbindungenSchliessen();
      return true;
    }

    /// <summary>
    /// Works on exactly one selected cell. Its column header gives the field alias, and the key
    /// cell of the same row gives the record id. After Init and loading that field's history it
    /// shows the history form. OK reloads the main table; Abort reports that taking over a value
    /// failed. In both cases the method returns true, because the dialog itself ran.
    /// </summary>
    public bool ZeigeHistorie()
    {
      if (this.m_FormHaupt.m_DataGrid.SelectedCells.Count != 1)
      {
        MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau ein Feld!"));
        return true;
      }
      // The header shows the alias rather than the column name; FeldNameAusAlias resolves it into
      // m_FeldName by ref.
      this.m_FeldAlias = this.m_FormHaupt.m_DataGrid.Columns[this.m_FormHaupt.m_DataGrid.SelectedCells[0].ColumnIndex].HeaderText;
      this.m_FormHaupt.FeldNameAusAlias(this.m_FeldAlias, ref this.m_FeldName);
      // The key column is located through the table's SchluesselFeld, not a fixed "Id".
      // InitialisiereDatensaetze locates it the same way.
      int SpaltenIndexId = this.SpaltenIndex(this.m_FormHaupt.m_DataGrid, this.m_FormHaupt.m_TabellenInfo.SchluesselFeld, true);
      if (SpaltenIndexId == -1)
      {
        MeldungsFenster.Zeigen(string.Format("kann Spalte 'Id' nicht finden!"));
        this.VerbindungenSchliessen();
        return false;
      }
      this.m_DatensatzId = this.m_FormHaupt.m_DataGrid.Rows[this.m_FormHaupt.m_DataGrid.SelectedCells[0].RowIndex].Cells[SpaltenIndexId].Value.ToString().Trim();
      // Preset here and set again inside Init, which passes it by ref to DatenQuelleVerbinden.
      this.m_DatenQuellenNameHist = this.m_FormHaupt.m_TabellenInfo.Datenquelle_Historisierung;
      if (!this.Init())
      {
        MeldungsFenster.Zeigen(string.Format("Initialisierung fehlgeschlagen!"));
        this.VerbindungenSchliessen();
        return false;
      }
      if (!this.HoleDatenHistorie())
      {
        MeldungsFenster.Zeigen(string.Format("Historisierungsdaten holen fehlgeschlagen!"));
        this.VerbindungenSchliessen();
        return false;
      }
      if (!this.FormHistorieZeigenAufbauen())
      {
        MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
        this.VerbindungenSchliessen();
        return false;
      }
      this.m_frmHistorisierung.Visible = false;
      DialogResult dialogResult = this.m_frmHistorisierung.ShowDialog();
      if (dialogResult == DialogResult.OK)
        this.m_FormHaupt.cmTabelleNeuLaden(null, null);
      else if (dialogResult == DialogResult.Abort)
      {
        MeldungsFenster.Zeigen("Beim Übernehmen des Wertes ist ein Fehler aufgetreten!");
      }
      this.VerbindungenSchliessen();
      return true;
    }

    /// <summary>
    /// Needs no grid selection; loads archive data after Init and shows the archive form. OK
    /// reloads the main table and Abort reports a restore failure.
    /// </summary>
    public bool ZeigeArchiv()
    {
      if (!this.Init())
      {
        MeldungsFenster.Zeigen(string.Format("Initialisierung fehlgeschlagen!"));
        this.VerbindungenSchliessen();
        return false;
      }
      if (!this.HoleDatenArchiv())
      {
        MeldungsFenster.Zeigen(string.Format("Archivdaten holen fehlgeschlagen!"));
        this.VerbindungenSchliessen();
        return false;
      }
      if (!this.FormArchivZeigenAufbauen())
      {
        MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
        this.VerbindungenSchliessen();
        return false;
      }
      this.m_frmArchiv.Visible = false;
      DialogResult dialogResult = this.m_frmArchiv.ShowDialog();
      if (dialogResult == DialogResult.OK)
        this.m_FormHaupt.cmTabelleNeuLaden(null, null);
      else if (dialogResult == DialogResult.Abort)
      {
        MeldungsFenster.Zeigen("Beim Wiederherstellen der Datensätze ist ein Fehler aufgetreten!");
      }
      this.VerbindungenSchliessen();
      return true;
    }

    /// <summary>
    /// Same sequence for snapshots, but the dialog result is ignored, so closing this form never
    /// reloads the main table.
    /// </summary>
    public bool ZeigeSchnappschuesse()
    {
      if (!this.Init())
      {
        MeldungsFenster.Zeigen(string.Format("Initialisierung fehlgeschlagen!"));
        this.VerbindungenSchliessen();
        return false;
      }
      if (!this.HoleDatenSchnappschuesse())
      {
        MeldungsFenster.Zeigen(string.Format("Schnappschussdaten holen fehlgeschlagen!"));
        this.VerbindungenSchliessen();
        return false;
      }
      if (!this.FormSchnappschuesseZeigenAufbauen())
      {
        MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
        this.VerbindungenSchliessen();
        return false;
      }
      this.m_frmSchnappschuesse.Visible = false;
      this.m_frmSchnappschuesse.ShowDialog();
      this.VerbindungenSchliessen();
      return true;
    }

    /// <summary>
    /// Loads all history entries and shows them in one form; OK reloads the main table and Abort
    /// reports a restore failure, as in ZeigeArchiv.
    /// </summary>
    public bool ZeigeAlleAenderungen()
    {
      if (!this.Init())
      {
        MeldungsFenster.Zeigen(string.Format("Initialisierung fehlgeschlagen!"));
        this.VerbindungenSchliessen();
        return false;
      }
      if (!this.HoleAlleDaten())
      {
        MeldungsFenster.Zeigen(string.Format("Alle Historisierungsdaten holen fehlgeschlagen!"));
        this.VerbindungenSchliessen();
        return false;
      }
      if (!this.FormAlleDatenZeigenAufbauen())
      {
        MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
        this.VerbindungenSchliessen();
        return false;
      }
      this.m_frmAlleDaten.Visible = false;
      DialogResult dialogResult = this.m_frmAlleDaten.ShowDialog();
      if (dialogResult == DialogResult.OK)
        this.m_FormHaupt.cmTabelleNeuLaden(null, null);
      else if (dialogResult == DialogResult.Abort)
      {
        MeldungsFenster.Zeigen("Beim Wiederherstellen der Datensätze ist ein Fehler aufgetreten!");
      }
      this.VerbindungenSchliessen();
      return true;
    }

    /// <summary>
    /// Only checks that exactly one grid row is selected and returns true; it opens no connection
    /// and reads no fields.
    /// </summary>
    public bool FindeSQLFelder()
    {
      if (this.m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
      {
        MeldungsFenster.Zeigen("Bitte wählen Sie genau eine Tabelle!");
        return false;
      }
      return true;
    }

    /// <summary>
    /// Writes an "Einfügen" history entry for every column of every selected record, so records
    /// that existed before history tracking get a starting state. Each record is read from the main
    /// form's database and its statements are written to the history data source in a transaction
    /// of its own. Outside write mode it only shows a message and returns true.
    /// </summary>
    public bool InitialisiereDatensaetze()
    {
      if (this.m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
      {
        MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
        return true;
      }
      DataGridViewSelectedRowCollection selectedRowCollection = this.m_FormHaupt.m_DataGrid.SelectedRows;
      if (selectedRowCollection.Count < 1)
      {
        MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz");
        return false;
      }
      // The key column is checked before Init, so a missing column returns without opening any
      // connection.
      string spaltenName = this.m_FormHaupt.m_TabellenInfo.SchluesselFeld;
      int SpaltenIndexId = this.SpaltenIndex(this.m_FormHaupt.m_DataGrid, spaltenName, true);
      if (SpaltenIndexId == -1)
      {
        MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", spaltenName));
        return false;
      }
      if (!this.Init())
      {
        MeldungsFenster.Zeigen(string.Format("Initialisierung fehlgeschlagen!"));
        this.VerbindungenSchliessen();
        return false;
      }
      // The key field's type decides whether the key value is quoted in the SELECT; the map is
      // looked up with the key name as stored in TabellenInfo.
      FeldInfo feldInfo = (FeldInfo) this.m_FormHaupt.m_MapFeldInfo[this.m_FormHaupt.m_TabellenInfo.SchluesselFeld];
      // The label's earlier visibility is kept so that every exit path, success or failure, can
      // restore it.
      bool visible = this.m_FormHaupt.lbProgressBar.Visible;
      this.m_FormHaupt.lbProgressBar.Visible = true;
      this.EinToolStripProgressBar = this.m_FormHaupt.pbSQLite;
      this.EinToolStripLabel = this.m_FormHaupt.lbProgressBar;
      Stopwatch stopwatch = new Stopwatch();
      stopwatch.Start();
      this.FortschrittInit(selectedRowCollection.Count);
      for (int index = 0; index < selectedRowCollection.Count; ++index)
      {
        this.FortschrittSetzen((index + 1).ToString());
        string str = selectedRowCollection[index].Cells[SpaltenIndexId].Value.ToString();
        // A numeric key such as 42 gives "WHERE K = 42". A string key A'B is quoted with its
        // apostrophe doubled, giving 'A''B', so the value stays one literal.
        string sql1 = string.Format("SELECT * FROM {0} WHERE {1} = {2}", this.m_FormHaupt.m_TabellenInfo.Tabelle, this.m_FormHaupt.m_TabellenInfo.SchluesselFeld, feldInfo.FeldTyp != "String" ? str : ("'" + str.Replace("'", "''") + "'"));
        if (this.m_Log != null)
          this.m_Log.Eintrag(Log.Wichtigkeit.info, string.Format("      \t  Id: {0}", str));
        if (!this.m_FormHaupt.m_DB.SQLAbfrage(sql1))
        {
          MeldungsFenster.Zeigen(string.Format("SQL fehlgeschlagen!\r\n\r\n{0}", sql1));
          if (this.m_FormHaupt.m_DB.Reader != null && !this.m_FormHaupt.m_DB.Reader.IsClosed)
            this.m_FormHaupt.m_DB.Reader.Close();
          this.m_FormHaupt.lbProgressBar.Visible = visible;
          this.VerbindungenSchliessen();
          return false;
        }
        List<string> stringList = new List<string>();
        // Only the first row is read; with no match the list stays empty and an empty transaction
        // is begun and ended.
        if (this.m_FormHaupt.m_DB.Reader.Read())
        {
          for (int i = 0; i < this.m_FormHaupt.m_DB.Reader.FieldCount; ++i)
          {
            // The column name is upper-cased for the field map lookup. Columns without an entry
            // are treated as type "String" with an empty alias.
            string upper = this.m_FormHaupt.m_DB.Reader.GetName(i).ToUpper();
            string feldNeu = this.m_FormHaupt.m_DB.Reader[i].ToString().Trim();
            string feldTyp = "String";
            string feldAlias = "";
            FeldInfo feldInfo1;
            if ((feldInfo1 = (FeldInfo) this.m_FormHaupt.m_MapFeldInfo[upper]) != null)
            {
              feldTyp = feldInfo1.FeldTyp;
              feldAlias = feldInfo1.FeldAlias;
            }
            // Each statement carries the data source, table, table id, upper-cased column, alias,
            // trimmed current value, type and key. It also gets a label made of Bezeichner and
            // BezeichnerWert, the action "Einfügen" and a marker for manual creation.
            string historisierungsSql = this.m_FormHaupt.GibHistorisierungsSQL(this.m_FormHaupt.m_TabellenInfo.DatenQuelle, this.m_FormHaupt.m_TabellenInfo.Tabelle, this.m_FormHaupt.m_TabellenInfo.Id, upper, feldAlias, feldNeu, feldTyp, str, this.m_FormHaupt.m_TabellenInfo.Bezeichner + ": " + this.m_FormHaupt.m_TabellenInfo.BezeichnerWert, "Einfügen", "manuell (per Sonderfunktion)");
            stringList.Add(historisierungsSql);
          }
        }
        // The reader belongs to the main form's connection and is closed before the next record's
        // query, whether or not a row was read.
        if (this.m_FormHaupt.m_DB.Reader != null && !this.m_FormHaupt.m_DB.Reader.IsClosed)
          this.m_FormHaupt.m_DB.Reader.Close();
        // A failing statement rolls back only the current record; records committed in earlier
        // iterations remain in the history table.
        this.m_DBHist.TransaktionBeginnen();
        foreach (string sql2 in stringList)
        {
          if (!this.m_DBHist.SQLAktion(sql2))
          {
            this.m_DBHist.TransaktionAbbrechen();
            MeldungsFenster.Zeigen(string.Format("SQL fehlgeschlagen!\r\n\r\n{0}", sql2));
            this.m_FormHaupt.lbProgressBar.Visible = visible;
            this.VerbindungenSchliessen();
            return false;
          }
        }
        this.m_DBHist.TransaktionBeenden();
      }
      stopwatch.Stop();
      // The progress bar is set from the main form at the start of this method, so the duration
      // branch runs whenever that bar exists.
      if (this.EinToolStripProgressBar != null)
        this.EinToolStripProgressBar.Visible = false;
      if (this.EinToolStripProgressBar != null)
      {
        // For example, 2345 elapsed milliseconds become 2.345 seconds and are shown as 2.3, with
        // the current culture's decimal separator.
        MessageBox.Show(string.Format("Dauer: {0:0.0} Sekunden", ((double) stopwatch.ElapsedMilliseconds / 1000.0)), "Datensätze initialisiert.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      else
      {
        MessageBox.Show("Datensätze initialisiert.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      this.m_FormHaupt.lbProgressBar.Visible = visible;
      this.VerbindungenSchliessen();
      return true;
    }

    /// <summary>
    /// Collects the key value of each selected row and hands the list to Schnappschuss with
    /// WertArt.Id, the table id and the parameter path. This method calls neither Init nor
    /// VerbindungenSchliessen. The user-facing messages speak of archiving.
    /// </summary>
    public bool DatensatzSchnappschussErstellen()
    {
      if (this.m_FormHaupt.m_DataGrid.SelectedRows.Count < 1)
      {
        MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
        return false;
      }
      List<string> stringList = new List<string>();
      foreach (DataGridViewRow selectedRow in this.m_FormHaupt.m_DataGrid.SelectedRows)
      {
        for (int index = 0; index < selectedRow.Cells.Count; ++index)
        {
          // Cells and columns share the same index, so the column found by DataPropertyName
          // identifies the key cell of this row.
          string dataPropertyName = this.m_FormHaupt.m_DataGrid.Columns[index].DataPropertyName;
          if (dataPropertyName == this.m_FormHaupt.m_TabellenInfo.SchluesselFeld)
          {
            // The field info is only checked for existence; a missing entry aborts the whole
            // operation before any snapshot is taken.
            if ((FeldInfo) this.m_FormHaupt.m_MapFeldInfo[dataPropertyName] == null)
            {
              MeldungsFenster.Zeigen("Feldinfo konnte nicht gelesen werden!");
              return false;
            }
            stringList.Add(selectedRow.Cells[index].Value.ToString());
            // Only the first column matching the key name is used; a row without such a column
            // adds no value to the list.
            break;
          }
        }
      }
      if (!this.Schnappschuss(this.m_FormHaupt.m_TabellenInfo.Id, stringList, Historisierung_Sicherung.WertArt.Id, this.m_FormHaupt.m_MDBParaPfad))
      {
        MeldungsFenster.Zeigen("Archivierung fehlgeschlagen!");
        return false;
      }
      MeldungsFenster.Zeigen(string.Format("Archivierung durchgeführt."));
      return true;
    }
  }
}
