/*
 * Builds the main form and wires it to a local publisher so that one instance can follow another.
 * The constructor initializes the designer controls, sets a minimum height and builds the menus.
 * It then initializes the translator from the parameter database and takes the optional master
 * table and port. After that it runs every visible caption through the translator and, when both a
 * master table and a port are set, starts a background receive loop. Each master value received is
 * mapped through t_verknuepfte_tabellen to key values of matching grid rows, those rows are
 * selected, and the loop restarts. The lookups share m_DBPara and its single Reader, m_DataGrid
 * and m_TabellenInfo.
 */
using SYVELIO;
using NetMQ;
using NetMQ.Sockets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace syneVo
{
  public partial class FormHaupt : System.Windows.Forms.Form
  {
    #region bessere Reaktionszeit bei Scrolling
    int m_ScrollTimerZeit = 500;
    #endregion

    #region Persönliche Einstellungen
    public string m_EintragStandardsicht = "- Standardsicht -";

    string m_SpaltenanordnungAktivIndikator = " (aktiv)";

    public string m_MDBParaPfad = "";
    public SYVELIO.DB m_DBPara = new SYVELIO.DB();
    /// <summary>
    /// Keys are compared with CurrentCultureIgnoreCase, so "Name" and "NAME" address the same
    /// entry.
    /// </summary>
    public Hashtable m_MapFeldInfo = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
    #endregion

    #region Spaltenkopfausrichtungen
    /// <summary>
    /// Per-key header alignment settings; the dictionary uses the default case-sensitive key
    /// comparison, unlike m_MapFeldInfo.
    /// </summary>
    private Dictionary<string, Spaltenkopfausrichtung> m_Spaltenkopfausrichtungen = new Dictionary<string, Spaltenkopfausrichtung>();
    #endregion
    
    #region Gesonderte Parameter-Datenbank für kundenspezifische Einstellungen
    /// <summary>
    /// Kept apart from m_DBPara, which holds the general parameter database opened from
    /// m_MDBParaPfad.
    /// </summary>
    public SYVELIO.DB m_DBParaKunde = new SYVELIO.DB();
    public string m_MDBParaKundePfad = "";
    #endregion

    #region Datenbankhistorie
    public DBFactory m_DBHist = new DBFactory();
    private string m_DatenquelleHist = "";          // Datenquelle der Historiendatenbank    
    public bool m_fgHistMitMillisec = true;
    public string m_SchluesselFeldWertHist ="";     // Übergabe des Primärschlüsselfeldwertes für Historie (->FormSYVELIOHistorieneintrag)
    public string m_IdTransaktionHist = "";         // Übergabe der IdTransaktion für Historie (->FormSYVELIOHistorieneintrag)
    #endregion

    public DBFactory m_DB = new DBFactory();
    /// <summary>
    /// Filled as an empty string here; the constructor shown never sets it.
    /// </summary>
    private string m_DatenQuellenName = ""; //DB.Datenbankname an fin_bem_cache übergeben

    /// <summary>
    /// Starts empty; this constructor neither reads nor fills it.
    /// </summary>
    private Dictionary<string, string> m_tabellenCache = new Dictionary<string, string>();
    private int m_tabellenCacheMindestladezeitInMs = 1500;

    private string m_Datenquelle = "";              // Datenquelle lt. udvLookup.cs (aktuell geladen)

    public string m_SubSQLAlias = "";

    // Wert, um alten Wert eines Feldes in die DB.Feldfunktion zu übergeben (LIST_ 'xxx')
    // extra string, da mehrmals benötigt wird, die gleichen Werte zu prüfen
    // z.B. IdTrans
    private string m_ZellenWertNachEdit = "";

    private string m_SchluesselWertEdit = "";
    private string m_DataGridTabId = "";
    private string m_DataGridFilterSQL = "";
    private string m_DataGridMutterId = "";

    public int m_FarbschemaZeilenGrenzwert = 5000;
    public List<AktiveFarbschemata> m_AktiveFarbschemata = new List<AktiveFarbschemata>();

    //Aufrufparameter
    public string m_ProgrammPfad = "";

    public string m_Kommandozeilenparameter = "";

    public string m_AufrufTabelle ="";
    public string m_AufrufTabelleEintrag ="";
    public string m_AufrufDatensatz ="";
    public string m_AufrufSpaltenkonfig ="";
    public string m_LageInfo = "";

    private ContextMenuStrip m_BaumContextMenu = new ContextMenuStrip();
    private int m_GewaehlterDatensatzIndex = -1;
    public Dictionary<int, string> m_MapHierStufen = new Dictionary<int, string>();
    public Dictionary<string, string> m_MapReferenzen = new Dictionary<string, string>();
    public Hashtable m_MapFilterDefinitionen = new Hashtable();
    private SortedList m_DataGridZeile = new SortedList();
    public List<LoeInfo> m_LoeInfoFeld = new List<LoeInfo>();
    private List<string> m_SteuerEleDynFeld = new List<string>();
    public string m_DokuVwgMdb = "";		//Name der Datenbank mit Dokument-Informationen (Anwender)
    public string m_DokuVwgOrdner = "";		//Name des Ordners mit Dokumenten (Anwender)
    public SYVELIO.DB m_DBDoku = new SYVELIO.DB();	//Datenbankobjekt abhängig von "m_DokuVwgMobile", erst wenn DB-Objekt mit Dokumenten benötigt wird (FormDokumenteZuweisen)

    public string m_ReferenzDokuVwgMdb = "";		//Name der Datenbank mit Dokument-Informationen (Anwender)
    public string m_ReferenzDokuVwgOrdner = "";		//Name des Ordners mit Dokumenten für Referenzobjekte (Anwender)
    public SYVELIO.DB m_DBReferenzDoku = new SYVELIO.DB();	//Datenbankobjekt abhängig von "m_DokuVwgMobile", erst wenn DB-Objekt mit Dokumenten benötigt wird (FormDokumenteZuweisen)


    public DBFactory m_DBDokuAlternativ = new DBFactory();
    public string m_DokuVwgDatenquelle = "";    // Datenquelle des Dokumentobjektes

    public string m_cvFachschale = "";
    public string m_TabIdVorwahl = "";
    public string m_StandardAnwender = "";
    public string m_Projekt = "";


    public HashSet<string> m_UdvMobilTabMap = new HashSet<string>();

    public string m_Anwender = string.Empty;
    public string m_Bereich = string.Empty;
    public string m_AngemeldeterAnwender = string.Empty;

    public SYVELIO.Dolmetscher m_Dol = new SYVELIO.Dolmetscher();
    
    private string m_AktuelleTabelle = string.Empty;
    
    /// <summary>
    /// Separator used to join detail key values into one string for DataGridSelektieren when a
    /// linked master value arrives.
    /// </summary>
    public readonly string Trenner = "◦";

    /// <summary>
    /// A null or empty masterTabelle, or a null or negative kommunikationsPort, leaves the
    /// linked-instance loop unstarted.
    /// </summary>
    public FormHaupt(string parameterDB, string SpracheEin, string masterTabelle, int? kommunikationsPort)
    {
      if (_logger.IsDebugEnabled)
        _logger.Debug("Im Konstruktor");

      InitializeComponent();

      // Keeps the designer's minimum width but raises the minimum height to a third of the primary
      // screen's working area, e.g. 1080 pixels give 360.
      MinimumSize = new Size((MinimumSize.Width), Screen.PrimaryScreen.WorkingArea.Height / 3);
      
      

      FarbschemaMenuErstellen();
      ArchivMenuErstellen();

      // 27.03.2024 [27034502 - Postgre]
      OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

      // Stored before the translator is initialized, which reads the same path.
      m_MDBParaPfad = parameterDB;

      //Dolmetscher initialisieren
      SYVELIO.Dolmetscher.Sprache Sprache = SYVELIO.Dolmetscher.Sprache.Deutsch;
      // The comparison is lower-cased, so "Englisch" or "ENGLISCH" select English; null or any
      // other value keeps German.
      if ((SpracheEin != null) && (SpracheEin.ToLower() == "englisch")) Sprache = SYVELIO.Dolmetscher.Sprache.Englisch;
      {
        // On any result other than "ok" the text is shown and the constructor returns early, so
        // master table, port, tag manager, translated captions and the linked-instance loop are
        // all skipped.
        string Ergebnis = m_Dol.Init(parameterDB, Sprache);
        if (Ergebnis != "ok")
        {
          SYVELIO.MeldungsFenster.Zeigen(Ergebnis);
          return;
        }
      }



      // A null or empty argument leaves MasterTabelle at whatever value it already had.
      if (!string.IsNullOrEmpty(masterTabelle))
      {
        MasterTabelle = masterTabelle;
      }
      if (kommunikationsPort != null)
      {
        // Null and negative ports leave KommunikationsPort unchanged; zero is accepted.
        if (kommunikationsPort > -1)
        {
          KommunikationsPort = (int)kommunikationsPort;
        }
      }

      _tagManager = new TagManager("<Marker>");

      // The flag is true when either of two fixed marker file paths exists.
      m_fgSYVELIO = System.IO.File.Exists(@"X:\Herstellerfirma\_Verwaltung\[-Herstellerfirma Identifikation-].txt") || System.IO.File.Exists(@"X:\Herstellerfirma Haus\Herstellerfirma\Verwaltung\[-Herstellerfirma Identifikation-].txt");

      // Each caption's current designer text serves as the lookup text for m_Dol.Ueb under a
      // section key ("UDV", or "Barrierefreiheit" for the two mobile buttons), so these lines
      // depend on InitializeComponent and a successful m_Dol.Init having run first.
      alleToolStripMenuItem.Text = m_Dol.Ueb("UDV", alleToolStripMenuItem.Text);
      bnAccessOeffnen.ToolTipText = m_Dol.Ueb("UDV", bnAccessOeffnen.ToolTipText);
      bnAdmin.ToolTipText = m_Dol.Ueb("UDV", bnAdmin.ToolTipText);
      bnBaumTabellenAufbauen.Text = m_Dol.Ueb("UDV", bnBaumTabellenAufbauen.Text);
      bnBerichte.ToolTipText = m_Dol.Ueb("UDV", bnBerichte.ToolTipText);
      bnDatensatzNeu.ToolTipText = m_Dol.Ueb("UDV", bnDatensatzNeu.ToolTipText);
      bnDatensatzOk.ToolTipText = m_Dol.Ueb("UDV", bnDatensatzOk.ToolTipText);
      bnDatensatzVerwerfen.Text = m_Dol.Ueb("UDV", bnDatensatzVerwerfen.Text);
      bnDatensatzVerwerfen.ToolTipText = m_Dol.Ueb("UDV", bnDatensatzVerwerfen.ToolTipText);
      bnDokuVwg.ToolTipText = m_Dol.Ueb("UDV", bnDokuVwg.ToolTipText);
      bnErsetzen.ToolTipText = m_Dol.Ueb("UDV", bnErsetzen.ToolTipText);
      bnExcel.ToolTipText = m_Dol.Ueb("UDV", bnExcel.ToolTipText);
      bnExcelEigFen.Text = m_Dol.Ueb("UDV", bnExcelEigFen.Text);
      bnFarbschema.ToolTipText = m_Dol.Ueb("UDV", bnFarbschema.ToolTipText);
      bnFarbschemaLegende.ToolTipText = m_Dol.Ueb("UDV", bnFarbschemaLegende.ToolTipText);
      bnFarbschemataLoeschen.ToolTipText = m_Dol.Ueb("UDV", bnFarbschemataLoeschen.ToolTipText);
      bnFilter.ToolTipText = m_Dol.Ueb("UDV", bnFilter.ToolTipText);
      bnFilterAuswahl.Text = m_Dol.Ueb("UDV", bnFilterAuswahl.Text);
      bnFilterAuswahl.ToolTipText = m_Dol.Ueb("UDV", bnFilterAuswahl.ToolTipText);
      bnFilterAuswahlNegativ.ToolTipText = m_Dol.Ueb("UDV", bnFilterAuswahlNegativ.ToolTipText);
      bnFilterBibliothek.ToolTipText = m_Dol.Ueb("UDV", bnFilterBibliothek.ToolTipText);
      bnFilterLoeschen.ToolTipText = m_Dol.Ueb("UDV", bnFilterLoeschen.ToolTipText);
      bnHandbuch.ToolTipText = m_Dol.Ueb("UDV", bnHandbuch.ToolTipText);
      bnLoeschen.ToolTipText = m_Dol.Ueb("UDV", bnLoeschen.ToolTipText);
      bnPruefen.ToolTipText = m_Dol.Ueb("UDV", bnPruefen.ToolTipText);
      bnSonderfunktionen.ToolTipText = m_Dol.Ueb("UDV", bnSonderfunktionen.ToolTipText);
      bnSQLiteExport.ToolTipText = m_Dol.Ueb("UDV", bnSQLiteExport.ToolTipText);
      bnStatistik.ToolTipText = m_Dol.Ueb("UDV", bnStatistik.ToolTipText);
      bnTabellenDokumente.Text = m_Dol.Ueb("UDV", bnTabellenDokumente.Text);
      bnTabInfo.ToolTipText = m_Dol.Ueb("UDV", bnTabInfo.ToolTipText);
      btnTagsAktivieren.Text = m_Dol.Ueb("UDV", btnTagsAktivieren.Text);
      btnTagsAktivieren.ToolTipText = m_Dol.Ueb("UDV", btnTagsAktivieren.ToolTipText);
      btnTagsUebernehmen.Text = m_Dol.Ueb("UDV", btnTagsUebernehmen.Text);
      btnUdvMobilRückExportieren.ToolTipText = m_Dol.Ueb("Barrierefreiheit", btnUdvMobilRückExportieren.ToolTipText);
      btnUdvMobilTextGrössen.Text = m_Dol.Ueb("Barrierefreiheit", btnUdvMobilTextGrössen.Text);
      btnUeber.ToolTipText = m_Dol.Ueb("UDV", "über MoRE");
      cmPersEinLoeschen.Text = m_Dol.Ueb("UDV", cmPersEinLoeschen.Text);
      cmPersEinSpeichern.Text = m_Dol.Ueb("UDV", cmPersEinSpeichern.Text);
      contextMenuItemHorizontalDarstellen.Text = m_Dol.Ueb("UDV", contextMenuItemHorizontalDarstellen.Text);
      contextMenuItemVertikalDarstellen.Text = m_Dol.Ueb("UDV", contextMenuItemVertikalDarstellen.Text);
      contextMenuSpaltenueberschrift.Text = m_Dol.Ueb("UDV", contextMenuSpaltenueberschrift.Text);
      contextMenuStripFavoritenAlsStarttabelleTsmi.Text = m_Dol.Ueb("UDV", contextMenuStripFavoritenAlsStarttabelleTsmi.Text);
      contextMenuStripFavoritenFavoritenUmbenennenTsmi.Text = m_Dol.Ueb("UDV", contextMenuStripFavoritenFavoritenUmbenennenTsmi.Text);
      contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi.Text = m_Dol.Ueb("UDV", contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi.Text);
      contextMenuStripFavoritenTabelleEntfernenTmsi.Text = m_Dol.Ueb("UDV", contextMenuStripFavoritenTabelleEntfernenTmsi.Text);
      Fachschale.Text = m_Dol.Ueb("UDV", Fachschale.Text);
      FilterntoolStripMenuItem.Text = m_Dol.Ueb("UDV", FilterntoolStripMenuItem.Text);
      FindeNaechstesToolStripMenuItem.Text = m_Dol.Ueb("UDV", FindeNaechstesToolStripMenuItem.Text);
      FindeVorherigesToolStripMenuItem.Text = m_Dol.Ueb("UDV", FindeVorherigesToolStripMenuItem.Text);
      labelEigFen.Text = m_Dol.Ueb("UDV", labelEigFen.Text);
      labelTabellen.Text = m_Dol.Ueb("UDV", labelTabellen.Text);
      lblStruktur.Text = m_Dol.Ueb("UDV", lblStruktur.Text);
      linksAusgerichtetToolStripMenuItem.Text = m_Dol.Ueb("UDV", linksAusgerichtetToolStripMenuItem.Text);
      NegativSchnellFilterToolStripMenuItem.Text = m_Dol.Ueb("UDV", NegativSchnellFilterToolStripMenuItem.Text);
      nurSichtbareZeilenToolStripMenuItem.Text = m_Dol.Ueb("UDV", nurSichtbareZeilenToolStripMenuItem.Text);
      persönlicheEinstellungenToolStripMenuItem.Text = m_Dol.Ueb("UDV", persönlicheEinstellungenToolStripMenuItem.Text);
      rechtsAusgerichtetToolStripMenuItem.Text = m_Dol.Ueb("UDV", rechtsAusgerichtetToolStripMenuItem.Text);
      SchnellFilterToolStripMenuItem.Text = m_Dol.Ueb("UDV", SchnellFilterToolStripMenuItem.Text);
      sleSucheInTabellenbaum.Properties.NullText = m_Dol.Ueb("UDV", sleSucheInTabellenbaum.Properties.NullText);
      sleSucheInTabellenbaum.ToolTip = m_Dol.Ueb("UDV", sleSucheInTabellenbaum.ToolTip);
      SonderfunktionentoolStripMenuItem.Text = m_Dol.Ueb("UDV", SonderfunktionentoolStripMenuItem.Text);
      spaltenanordnungenToolStripMenuItem.Text = m_Dol.Ueb("UDV", spaltenanordnungenToolStripMenuItem.Text);
      spaltenbreiteOptimierenToolStripMenuItem.Text = m_Dol.Ueb("UDV", spaltenbreiteOptimierenToolStripMenuItem.Text);
      StatusBasisVersion.Text = m_Dol.Ueb("UDV", StatusBasisVersion.Text);
      // The Tag receives translated help text that includes the Strg+M shortcut.
      StatusEditModus.Tag = m_Dol.Ueb("UDV", "Klick wechselt von Lese- zu Schreibmodus und umgekehrt\r\nStrg+M");
      StatusEditModus.Text = m_Dol.Ueb("UDV", StatusEditModus.Text);
      StatusFilter.Text = m_Dol.Ueb("UDV", StatusFilter.Text);
      StatusMobil.Text = m_Dol.Ueb("UDV", StatusMobil.Text);
      StatusMvAktuell.Text = m_Dol.Ueb("UDV", StatusMvAktuell.Text);
      StatusTabellenCache.Text = m_Dol.Ueb("UDV", StatusTabellenCache.Text);
      SuchenToolStripMenuItem.Text = m_Dol.Ueb("UDV", SuchenToolStripMenuItem.Text);
      tabelleNeuLadenToolStripMenuItem.Text = m_Dol.Ueb("UDV", tabelleNeuLadenToolStripMenuItem.Text);
      toolStripFarbschema.ToolTipText = m_Dol.Ueb("UDV", toolStripFarbschema.ToolTipText);
      treeViewFavoriten.Nodes["Root"].Text = m_Dol.Ueb("UDV", treeViewFavoriten.Nodes["Root"].Text);
      verwaltenToolStripMenuItem.Text = m_Dol.Ueb("UDV", verwaltenToolStripMenuItem.Text);
      zentriertToolStripMenuItem.Text = m_Dol.Ueb("UDV", zentriertToolStripMenuItem.Text);

      btnUeber.ToolTipText = m_Dol.Ueb("UDV", "über MoRE");

      //"Vorbereiten" der Elemente des Export-ContextMenu-Strips
      List<ToolStripItem> L = new List<ToolStripItem>();
      // Breadth-first walk over the grid context menu: each dropdown item appends its children to
      // the list and every visited item is removed from the front, so nested submenus of any depth
      // are reached until the list is empty.
      foreach (ToolStripItem TSI in contextMenuDataGrid.Items)
        L.Add(TSI);
      while (L.Count > 0)
      {
        ToolStripItem TSI = L[0];
        ToolStripDropDownItem TSDDI = TSI as ToolStripDropDownItem;
        if (TSDDI != null)
        {
          foreach (ToolStripItem T in TSDDI.DropDownItems)
            L.Add(T);
        }
        L.Remove(TSI);
      }

      // 16.01.2025 - für AusgabefensterDataGridViewTextBoxHeaderCell_MouseClick
      // (nicht bei Klick auf den Zeilenkopf)
      dataGridView1.ColumnHeaderMouseClick += this.dataGridView1_ColumnHeaderMouseClick;

      // 27.05.2025 - Verknüpfte Udv-Aufrufe
      if ((!string.IsNullOrEmpty(MasterTabelle)) && (KommunikationsPort > -1))
        StarteMittlerVerknuepfterUdvInstanzen();
    }

    // 27.05.2025 - Verknüpfte Udv-Aufrufe
    private void StarteMittlerVerknuepfterUdvInstanzen()
    {
      // A fresh worker is created each time; the completion handler calls this method again, so
      // the receive loop runs for as long as the form exists.
      _mittlerVerknuepfterUdvInstanzen = new BackgroundWorker();
      _mittlerVerknuepfterUdvInstanzen.DoWork += new DoWorkEventHandler(MittlerVerknuepfterUdvInstanzen_DoWork);
      _mittlerVerknuepfterUdvInstanzen.RunWorkerCompleted += MittlerVerknuepfterUdvInstanzen_RunWorkerCompleted;
      _mittlerVerknuepfterUdvInstanzen.RunWorkerAsync();
    }

    // 27.05.2025 - Verknüpfte Udv-Aufrufe
    private void MittlerVerknuepfterUdvInstanzen_DoWork(object sender, DoWorkEventArgs e)
    {
      // The socket is created once and reused on every restart; the ">" prefix makes NetMQ connect
      // to the local publisher rather than bind.
      if (_subscriberSocket == null)
      {
        this._subscriberSocket = new SubscriberSocket($">tcp://127.0.0.1:{KommunikationsPort}");
        // ZeroMQ subscriptions match by prefix, so any topic beginning with
        // "MasterTabelle:m_AufrufTabelle" is delivered.
        this._subscriberSocket.Subscribe($"{MasterTabelle}:{m_AufrufTabelle}", Encoding.UTF8);
      }

      // Blocks the worker thread until a message arrives; each message is read as two frames, a
      // topic frame followed by a payload frame.
      var letzterTransaktionsTopic = this._subscriberSocket.ReceiveFrameString();
      // The topic frame is compared against the table Id, while the subscription prefix uses
      // m_AufrufTabelle; when they differ, the payload frame is read and discarded and no result is
      // set, so the worker completes with a null result and simply restarts.
      if (letzterTransaktionsTopic == $"{MasterTabelle}:{m_TabellenInfo.Id}")
      {
        // The payload frame carries the master value that the detail rows are later matched
        // against.
        e.Result = this._subscriberSocket.ReceiveFrameString();
      }
      else
      {
        this._subscriberSocket.ReceiveFrameString();
      }
    }

    // 27.05.2025 - Verknüpfte Udv-Aufrufe
    private void MittlerVerknuepfterUdvInstanzen_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // Selection happens only for a worker that completed without cancellation or exception and
      // produced a result; an exception thrown in DoWork arrives in e.Error, which skips selection
      // but still restarts the loop.
      if ((e != null) && (!e.Cancelled) && (e.Error == null) && (e.Result != null))
      {
        var masterWert = e.Result.ToString();

        // Example: masterWert "17" with detail rows whose reference column is "17" and whose keys
        // are "A1" and "A5" gives "A1◦A5", which is passed with false. An empty match yields an
        // empty string.
        var values = this.GibDetailDatensaetze(masterWert);

        if (values != null)
          this.DataGridSelektieren(string.Join(Trenner, values), false);
      }

      // Restarts unconditionally, whether or not a value was received or an error occurred.
      this.StarteMittlerVerknuepfterUdvInstanzen();
    }

    // 27.05.2025 - Verknüpfte Udv-Aufrufe
    private IEnumerable<string> GibDetailDatensaetze(string masterWert)
    {
      // An empty grid returns null without querying the parameter database.
      if (this.m_DataGrid.Rows.Count == 0)
        return null;

      //Pro Tabelle wird maximal eine Eintrag zurückgeliefert.
      //Man hat dann mehrere Udv-Instanzen, falls mehrere Detailtabellen vorhanden sind.
      var sql = $@"
SELECT 
  bezugsfeld_in_detail
FROM 
  t_verknuepfte_tabellen 
WHERE
      id_mastertabelle = '{MasterTabelle.AlsTextFuerSql()}'
  AND id_detailtabelle = '{this.m_TabellenInfo.Id.AlsTextFuerSql()}' ";

      // With this flag set, m_DBPara handles errors in the query itself, and a failed query makes
      // the method return null.
      this.m_DBPara.FehlerMeldungAusgeben = true;

      if (!this.m_DBPara.SQLAbfrage(sql))
        return null;
      

      var bezugsfeld = string.Empty;
      // Only the first returned row is used; the using block disposes the reader once that row has
      // been read.
      using (this.m_DBPara.Reader)
      {
        if (this.m_DBPara.Reader.Read())
          bezugsfeld = this.m_DBPara.Reader[0].ToString();
        else
        {
          return null;
        }
      }

      var indexBezugsfeld = -1;
      var indexSchluesselfeld = -1;

      // Column indexes are found by exact, case-sensitive comparison of DataPropertyName, and the
      // loop stops as soon as both columns are found.
      foreach (DataGridViewColumn dgvc in this.m_DataGrid.Columns)
      {
        if (dgvc.DataPropertyName == bezugsfeld)
          indexBezugsfeld = dgvc.Index;

        if (dgvc.DataPropertyName == this.m_TabellenInfo.SchluesselFeld)
          indexSchluesselfeld = dgvc.Index;

        if (indexBezugsfeld != -1 && indexSchluesselfeld != -1)
          break;
      }

      // Null is returned when either column is missing from the grid.
      if (indexBezugsfeld == -1 || indexSchluesselfeld == -1)
        return null;

      // The first row with a non-empty reference cell decides how every row is compared; if no
      // such row exists, null is returned.
      var ersteZeile = this.m_DataGrid.Rows.Cast<DataGridViewRow>().FirstOrDefault(row => row.Cells[indexBezugsfeld].Value.ToString() != String.Empty);
      if (ersteZeile == null)
      {
        return null;
      }

      // When the cell's FormattedValue is not the same object as its Value, for example a column
      // that displays text for a stored code, rows are matched on their displayed text; otherwise
      // they are matched on the raw value's string form.
      var hasFormattedValue = ersteZeile.Cells[indexBezugsfeld].FormattedValue != ersteZeile.Cells[indexBezugsfeld].Value;

      // The query is lazy and is evaluated when the caller joins it. It yields the key column of
      // every matching row, possibly none.
      var tabellenwertDetail = this.m_DataGrid.Rows
        .Cast<DataGridViewRow>().Where(row => (hasFormattedValue ? row.Cells[indexBezugsfeld].FormattedValue.ToString() : row.Cells[indexBezugsfeld].Value.ToString()) == masterWert)
        .Select(row => row.Cells[indexSchluesselfeld].Value.ToString());

      return tabellenwertDetail;

    }

    /// <summary>
    /// Reverse direction of GibDetailDatensaetze: the current table acts as master, and the result
    /// is the reference field value of the row whose key equals m_TabellenInfo.SchluesselWert. Null
    /// is returned when the link row, the field or a matching row is missing.
    /// </summary>
    private string GibMasterBezugswert(string detailTabelle)
    {
      var sql = $@"
SELECT 
  bezugsfeld_in_master
FROM 
  t_verknuepfte_tabellen 
WHERE
      id_mastertabelle = '{this.m_TabellenInfo.Id.AlsTextFuerSql()}'
  AND id_detailtabelle = '{detailTabelle.AlsTextFuerSql()}' ";

      // Same error handling as in GibDetailDatensaetze: a failed query returns null.
      this.m_DBPara.FehlerMeldungAusgeben = true;

      if (!this.m_DBPara.SQLAbfrage(sql))
        return null;

      var bezugsfeld = string.Empty;
      using (this.m_DBPara.Reader)
      {
        if (this.m_DBPara.Reader.Read())
        {
          // A database NULL in bezugsfeld_in_master means no reference field is configured, so
          // null is returned.
          if (this.m_DBPara.Reader.IsDBNull(0))
            return null;

          bezugsfeld = this.m_DBPara.Reader[0].ToString();
        }
        else
        {
          return null;
        }
      }

      var indexBezugsfeld = -1;
      var indexSchluesselfeld = -1;

      // Same column search as in GibDetailDatensaetze, matching DataPropertyName exactly.
      foreach (DataGridViewColumn dgvc in this.m_DataGrid.Columns)
      {
        if (dgvc.DataPropertyName == bezugsfeld)
          indexBezugsfeld = dgvc.Index;

        if (dgvc.DataPropertyName == this.m_TabellenInfo.SchluesselFeld)
          indexSchluesselfeld = dgvc.Index;

        if (indexBezugsfeld != -1 && indexSchluesselfeld != -1)
          break;
      }

      if (indexBezugsfeld == -1)
        return null;

      if (indexSchluesselfeld == -1)
        return null;
      
      // Compares each row's raw key Value string with the current key, not its formatted text.
      var bezugsWertListe = this.m_DataGrid.Rows
          .Cast<DataGridViewRow>().Where(row => row.Cells[indexSchluesselfeld].Value.ToString() == m_TabellenInfo.SchluesselWert)
          .Select(row => row.Cells[indexBezugsfeld].Value.ToString());

      if (bezugsWertListe == null)
        return null;

      // Returns the first matching row's reference value, or null when no row has the current key.
      return bezugsWertListe.FirstOrDefault();
    }

    /// <summary>
    /// Returns true only when the parameter database contains t_verknuepfte_tabellen and that table
    /// has at least one row linking the current table as master to tabelle as detail.
    /// </summary>
    private bool IstAlsDetailTabelleAuswaehlbar(string tabelle)
    {
      // Tabelle "t_verknuepfte_tabellen" vorhanden?
      DataTable dt = m_DBPara.Verbindung.GetSchema("Tables");

      // The schema check comes first, so a parameter database without the link table gives false
      // instead of a failing query; the name match is exact and case-sensitive.
      var tableNames = dt.AsEnumerable().Select(dr => dr.Field<String>("TABLE_NAME")).ToList();
      var contained = tableNames.Contains("t_verknuepfte_tabellen");
      if (!contained)
        return false;
      
      var sql = $@"
SELECT 
  1
FROM 
  t_verknuepfte_tabellen 
WHERE
      id_mastertabelle = '{this.m_TabellenInfo.Id.AlsTextFuerSql()}'
  AND id_detailtabelle = '{tabelle.AlsTextFuerSql()}' ";

      this.m_DBPara.FehlerMeldungAusgeben = true;

      // A failed query also gives false.
      if (!this.m_DBPara.SQLAbfrage(sql))
        return false;
      
      using (this.m_DBPara.Reader)
      {
        // HasRows only tests for a first row; the using block then disposes the reader.
        return this.m_DBPara.Reader.HasRows;
      }
    }
  }
}
