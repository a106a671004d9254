/*
 * Holds the shared state of the main data-editing window: constants for parameter-file versions,
 * the fields every part of the form reads and writes, the designer control references, and a set
 * of properties that expose that state to other classes. The fields are grouped by concern: data
 * sources and table rights, the grid and its pre-edit values, tree construction flags, colour
 * schemes, documentation-management handles, mobile mode, and the publisher/subscriber sockets and
 * worker for linked instances. Most lists start empty while many handles start null, so code that
 * reads them must allow for the null case until they are assigned. The properties are mostly thin
 * read-only wrappers over private fields. MaximaleLaengeSpaltenueberschrift alone computes a
 * value, by measuring the visible grid column headers.
 */
using System;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using syneVo.Properties;
using SYVELIO;
using System.Text.RegularExpressions;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraEditors.Repository;
using MoRE;
using StringVerschluesselung;
using System.Net.Http;
using System.Data.OleDb;

namespace syneVo
{
    /// <summary>
    /// cvUDV-Hauptdialog
    /// </summary>
    public partial class FormHaupt : Form
    {
        #region Konstanten

        /// <summary>
        /// Parameter-Datei-Version der Kunden-Datei cvUDVMain.ini
        /// </summary>
        internal const int m_ParameterVersionProgramm = 91;
        /// <summary>
        /// Private version number kept apart from the internal program version above, so each can
        /// change without touching the other; as a const it is fixed into every use at build time.
        /// </summary>
        private const int m_ParameterVersionKunde = 9;

        /// <summary>
        /// Parameter-Datei-Version der Dokumentationsdatei dokuvwg.ini
        /// </summary>
        private const int m_ParameterVersionDokuVwg = 4;

        /// <summary>
        /// Kept as its own constant beside m_ParameterVersionDokuVwg even though both hold the same
        /// value, so the reference documentation file's version can change on its own.
        /// </summary>
        private const int m_ParameterVersionReferenzDokuVwg = 4;

        /// <summary>
        /// Three-character separator with a space on either side of the mark; any code that builds
        /// or splits a path in the table-tree search field has to use this exact string, spaces
        /// included, or the pieces will not match.
        /// </summary>
        private const string _pfadTrennerInBaumtabellenSuchFeld = " › ";

        #endregion Konstanten

        #region Membervariablen

        /// <summary>
        /// Created empty rather than null, so callers can enumerate or add to it straight after
        /// construction without a null check.
        /// </summary>
        public List<Datenquelle> m_Datenquellen = new List<Datenquelle>();
        public List<TabellenRecht> m_TabellenRechte = new List<TabellenRecht>();
        /// <summary>
        /// Stays null until one entry of m_TabellenRechte is chosen, so readers must handle the
        /// null case.
        /// </summary>
        public TabellenRecht m_TabellenRecht = null;

        /// <summary>
        /// Null until an instance is assigned; nothing on this form creates one at construction.
        /// </summary>
        public DateiVerschluesselung m_DateiVerschluesselung = null;

        //Für das automatische Scrollen
        private System.Timers.Timer m_ScrollTimer;

        /// <summary>
        /// Starts empty; the current and standard arrangements below are separate references and
        /// stay null until set.
        /// </summary>
        public List<Spaltenanordnung> m_Spaltenanordnungen = new List<Spaltenanordnung>();
        /// <summary>
        /// Unlike the lists above it starts null, so "no fields loaded" and "zero fields" are
        /// different states.
        /// </summary>
        public List<Feldkonfig> m_Tabellenfelder = null;
        public Spaltenanordnung m_AktuelleSpaltenanordnung = null;
        public Spaltenanordnung m_Standardsicht = null;
        /// <summary>
        /// Off by default; column management is active only once something sets this to true.
        /// </summary>
        private bool m_fgSpaltenVwgAktivieren = false;

        //Einstellungen Tabelleninfo
        public TabellenInfo m_TabellenInfo = null;

        /// <summary>
        /// Kept public so code outside the form can reuse the last grid query without building it
        /// again.
        /// </summary>
        public string m_SQLDataGrid = null;      //Letztes SQLZeigeTabelle aus DataGridAufbauen() für den Export nach Excel
        public DBMS m_DBMSHist;                  //Datenbankhandle für die mit Recht gesetzt
        /// <summary>
        /// Starts at 0 until a load records the transaction it ran in.
        /// </summary>
        public int m_NrTransaktionHist = 0;      //Nummer der Transaktion auf einer DBArme-Datenquelle, in der das Zuletztladen erfolgte. Für DBArme-Zuletzt-Geändert-Prozess.
        /// <summary>
        /// Private and null until a query result is stored here.
        /// </summary>
        private DataSet _dataSetDataGridView = null;    //Ergebnisdatensatz für DataGridView unabhängig von den vorhandenen Daten

        /// <summary>
        /// Table caching is off by default.
        /// </summary>
        private Boolean m_tabellenCachen = false;

        public DBMS m_DBMS;                  //Datenbankhandle
        /// <summary>
        /// Default false means the primary source is used; setting it to true is what suppresses
        /// the repeated primary-source accesses described beside it.
        /// </summary>
        public Boolean m_fgDBMSAlternativ = false; //wird für die Vermeidung von unnötigen Zugriffen auf die primary datenquelle beim Suchlauf 
                                                   //für alternative Datenquellen genutzt. Sonst 1000 Zugriffe auf die primary datenquelle

        public string m_JetProvider = "Microsoft.Jet.OLEDB.4.0";

        /// <summary>
        /// Paired with m_ZelleVorEdit: the saved text and the cell it came from belong together, so
        /// both must be set at the start of an edit for a later comparison to mean anything.
        /// </summary>
        private string m_ZellenWertVorEdit;                //Zellenwert vor dem Edit
        private DataGridViewCell m_ZelleVorEdit = null;    //Aktuelle Zelle vor dem Edit

        /// <summary>
        /// Guard flag that is true while the grid is being filled, so handlers that react to grid
        /// changes can tell a programmatic fill apart from user input.
        /// </summary>
        private bool m_DataGridWirdGefuellt;

        /// <summary>
        /// Null until a grid is assigned; MaximaleLaengeSpaltenueberschrift copes with this and
        /// returns -1 while it is null.
        /// </summary>
        public DataGridView m_DataGrid = null;

        /// <summary>
        /// Starts as SortOrder.None, meaning no sort direction has been chosen.
        /// </summary>
        private SortOrder m_sortOrder = SortOrder.None;
        private object m_SchluesselWert;    //Letzter Wert vor Verlassen
        /// <summary>
        /// Marks that the current record is being created rather than edited.
        /// </summary>
        private bool m_fgDatensatzNeu;      //Datensatz wird neu angelegt

        /// <summary>
        /// Line colour for the properties window; as a struct field it starts as the empty default
        /// Color until assigned.
        /// </summary>
        private Color m_EigFen_LineColor;

        //Für den Baumstrukturaufbau
        private Hashtable m_MapBaumStufe;   //Maps an Stufe die gewünschte Nutzung
        /// <summary>
        /// Guard flag like m_DataGridWirdGefuellt, but for the tree view, so selection handlers can
        /// ignore events raised while nodes are being added.
        /// </summary>
        private bool m_BaumStrukturWirdGefuellt;
        /// <summary>
        /// Records whether a preselected entry turned up while the tree was being built.
        /// </summary>
        private bool m_BaumStrukturVorwahlGefunden;
        private bool m_BaumStrukturKlick;    //Unterscheidung Programmatisch - Mausgeklickt
        /// <summary>
        /// Public so other code can force the next tree build even when the tree would otherwise be
        /// left as it is.
        /// </summary>
        public bool m_BaumStrukturAufbauErzwingen; //Wenn die STF in C teilweise überschrieben wurde das Erzwingen des Aufbaus

        /// <summary>
        /// Null means no node is currently highlighted; when one is, the two colours below hold
        /// what it had before, so it can be put back.
        /// </summary>
        private TreeNode m_BaumStrukturKnotenFarbig = null;     //Knoten mit dem Farbeinträge
        private Color m_BaumStrukturKnotenForeColor;    //Farbeigenschaften des vorherigen Knotens
        /// <summary>
        /// Saved together with the fore colour; both must be written before the node is recoloured,
        /// or the original look is lost.
        /// </summary>
        private Color m_BaumStrukturKnotenBackColor;

        /// <summary>
        /// Starts at 0 and is meant to grow with each export, so repeated exports in one session
        /// get distinct file names.
        /// </summary>
        public int m_AnzahlExcelExports = 0;      //Anzahl der Exportvorgänge. Wird für Dateibenennung hinzugefügt: z.B. "_4" bedeutet, das es 4 mal exportiert wurde.

        //Für Zeilenfarbe
        public FarbschemaLegende m_SchemaLegende = null;
        /// <summary>
        /// This list and the two after it start empty, while the cache and index list below start
        /// null, so readers must check those two before use.
        /// </summary>
        public List<FarbschemaBaumInfo> m_AngewandteSchemata = new List<FarbschemaBaumInfo>();
        public List<FarbschemaInfo> m_AlleSchemata = new List<FarbschemaInfo>();
        public List<FarbschemaEintrag> m_Schema = new List<FarbschemaEintrag>(); // Schemaliste aus der Datei
        /// <summary>
        /// No initializer, so it is null until a dictionary is assigned; the key is a string and
        /// each value is a list of scheme entries.
        /// </summary>
        public Dictionary<string, List<FarbschemaEintrag>> m_SchemaCache;
        /// <summary>
        /// Null until indices are read in, which tells "not read yet" apart from an empty list.
        /// </summary>
        public List<int> m_SchemaIndices = null;        //Nummern der Farbschemata für Zeilenfarbe einlesen
        /// <summary>
        /// False until some row colour is found, letting row-colouring code be skipped when nothing
        /// is defined.
        /// </summary>
        public Boolean m_fgZeilenSchemaVorhanden = false;     //Gibt es irgendwo eine hinterlegte Farbe?

        /// <summary>
        /// Null when no table node is selected in the properties window.
        /// </summary>
        private TreeNode m_GewaehlteTabelle = null;    //Gewählte Tabelle im Eigenschaftsfenster

        //Kontrollvariablen zum Abfangen der Weitergabe von Änderungen im ComboBoxEdit
        private bool m_fgAuswahlComboEdit;

        //Mappings
        public Hashtable m_MapTabSchreiben;    //Gibt an, ob eine Tabelle geschrieben werden darf.
        /// <summary>
        /// Separate from m_MapTabSchreiben, so being writable in documentation management and being
        /// writable as a table are tracked apart.
        /// </summary>
        public Hashtable m_MapTabDokuVwgSchreiben;    //Gibt an, ob eine Tabelle als schreibbar in der DokuVerwaltung eingetragen ist
        /// <summary>
        /// Null when no grid row is shown in the properties window; it holds a reference to the row
        /// itself, not a copy of its values.
        /// </summary>
        private DataGridViewRow m_DgvZeileInEigFen= null;     //DataGrid-Zeile die im Eigenschaftsfenster angezeigt wird

        //Dynamische Anzeige der Suchen im BaumStrukturDialog
        public int m_LoeStufeMax;   //Maximale Stufe bei  Filterbäumchen im BaumStruktur-Dialog laden

        //Einstellungsdateien
        private Modus m_ModusLetzter = Modus.Lesen;
        /// <summary>
        /// No initializer, so it takes the enum's default value until that method sets it;
        /// m_ModusLetzter above starts explicitly at Modus.Lesen.
        /// </summary>
        public Modus m_ModusAktuell; // darf nur in sleTabellenbaumSuchFeldAnzeigen(Modus p_Modus) gesetzt werden.

        //Formulare für die Dokumentationsverwaltung
        private FormDokuVwg m_FormDoku = null;
        /// <summary>
        /// A second documentation form, kept apart from m_FormDoku so the two can be open and
        /// tracked independently; null while not created.
        /// </summary>
        private FormDokuVwg m_FormReferenzDoku = null;

        //Datenbankhandle für die Dokumentationsverwaltung
        public DBMS m_DBMSDoku;
        /// <summary>
        /// Plays the same role for the documentation handle that m_fgDBMSAlternativ plays for the
        /// main handle.
        /// </summary>
        public Boolean m_fgDokuAlternativ = false;

        //Falls Fehler auftreten
        public string m_Error = null;

        /// <summary>
        /// False for a normal interactive start.
        /// </summary>
        public bool m_fgAppAutoImport = false; // Ausführung aus App heraus durch Starten des Update-Programms
        /// <summary>
        /// Null when there is no external log to reuse.
        /// </summary>
        public Log m_LogExtern = null; // wenn von extern, dann das Log von extern weiterverwenden
        /// <summary>
        /// Null unless ids are handed in from outside.
        /// </summary>
        public List<string> m_IdsExtern = null;

        /// <summary>
        /// Both flags default to false, giving the normal full mode.
        /// </summary>
        public bool m_fgAdmin = false; //Für den ConfigAdmin.exe
        /// <summary>
        /// Defaults to false; only set when the basic version is in use.
        /// </summary>
        public bool m_fgBasisVersion = false; 

        //UDVMobil-Modus
        public bool m_fgUdvMobil = false;
        /// <summary>
        /// Text size for the properties window in mobile mode, given in tenths of a millimetre, so
        /// the default 7 means 0.7 mm.
        /// </summary>
        public double m_UdvMobilEigFenTextGroesse = 7;     //1/10 mm

        //Kunde
        public string m_Kunde = "??";      //Kunde
        /// <summary>
        /// When true, the program both writes and reads its own INI files in the SYVELIO form.
        /// </summary>
        public bool m_fgSYVELIO = false;       //ist es eine SYVELIO-Lizenz? Auf diese Weise wird gesteuert, dass cvUDV-INI-Dateien geschrieben und entnommen werden

        //AKS-Rechte
        public bool m_fgAKSRechteVwg;

        //Favoriten
        private TreeNode _letzterGeklickterFavorit;
        /// <summary>
        /// No initializer, so it starts false and table positions are not remembered.
        /// </summary>
        private bool m_fgTabellenPositionMerken;

        /// <summary>
        /// Internal, so other classes in the same assembly can reach the tag manager directly.
        /// </summary>
        internal TagManager _tagManager;

        //Verknüpfte UDV-Instanzen
        private BackgroundWorker _mittlerVerknuepfterUdvInstanzen;
        /// <summary>
        /// A publisher and subscriber pair from NetMQ for talking to linked instances; both start
        /// null until sockets are created.
        /// </summary>
        private NetMQ.Sockets.PublisherSocket _publisherSocket;
        private NetMQ.Sockets.SubscriberSocket _subscriberSocket;
        /// <summary>
        /// Null until assigned; the DetailTabellen property hands out this same set.
        /// </summary>
        private HashSet<string> _detailTabellen;
        /// <summary>
        /// Maps a string key to an int; null until assigned and handed out as-is by
        /// AbhaengigeUdvInstanzen.
        /// </summary>
        private Dictionary<string, int> _abhaengigeUdvInstanzen;

        #endregion Membervariablen

        #region Steuerelemente

        private ToolStripMenuButton toolStripArchiv;
        private System.Windows.Forms.ToolStripButton bnArchivGeloescht;
        private System.Windows.Forms.ToolStripButton bnArchivAenderungen;
        private System.Windows.Forms.ToolStripButton bnArchivGesamt;
        private System.Windows.Forms.ToolStripButton bnArchivSchnappschuesse;
        private ToolStripMenuButton toolStripFarbschema;
        private System.Windows.Forms.ToolStripButton bnFarbschema;
        private System.Windows.Forms.ToolStripButton bnFarbschemataLoeschen;
        private System.Windows.Forms.ToolStripButton bnFarbschemaLegende;
        /// <summary>
        /// The designer's container for components that need disposing along with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainer1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainer2;
        private DevExpress.XtraEditors.SplitContainerControl splitContainer3;
        private System.Windows.Forms.Panel PanelOben;
        private System.Windows.Forms.Panel PanelUnten;
        private System.Windows.Forms.TreeView BaumStruktur;
        private System.Windows.Forms.ImageList ImageListBaumStruktur;
        private System.Windows.Forms.SplitContainer splitContainer4;
        private System.Windows.Forms.SplitContainer splitContainer6;
        private System.Windows.Forms.SplitContainer splitContainer5;
        private System.Windows.Forms.SplitContainer splitContainer7;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Label labelTabellen;
        private System.Windows.Forms.Label labelDataGrid;
        private System.Windows.Forms.ToolStripButton bnPruefen;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Label labelUnten;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel StatusEditModus;
        private System.Windows.Forms.ToolStripContainer toolStripContainer2;
        private System.Windows.Forms.ToolStrip toolStripDataGrid;
        private System.Windows.Forms.ToolStripButton bnFilter;
        private System.Windows.Forms.ToolStripButton bnLoeschen;
        private System.Windows.Forms.ImageList imageListTextEditor;
        private System.Windows.Forms.ToolStripButton bnFilterLoeschen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorTags;
        private System.Windows.Forms.ToolStripStatusLabel StatusFilter;
        /// <summary>
        /// Internal rather than private, so other classes in the assembly can reach the properties
        /// grid.
        /// </summary>
        internal PropertyGridEx.PropertyGridEx EigFen;
        private System.Windows.Forms.ToolStripButton bnDatensatzNeu;
        private System.Windows.Forms.ToolStripButton bnDatensatzOk;
        private System.Windows.Forms.ToolStripButton bnAccessOeffnen;
        private System.Windows.Forms.ToolStripButton bnExcel;
        private System.Windows.Forms.Label labelEigFen;
        private System.Windows.Forms.ToolStripButton bnDatensatzVerwerfen;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ToolStripButton bnFilterAuswahl;
        private System.Windows.Forms.Label lblStruktur;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton bnExcelEigFen;
        private System.Windows.Forms.ToolStripButton bnBaumTabellenAufbauen;
        private System.Windows.Forms.ToolStripButton bnErsetzen;
        private System.Windows.Forms.ToolStripStatusLabel Fachschale;
        private System.Windows.Forms.ToolStripButton bnStatistik;
        private System.Windows.Forms.ToolStripStatusLabel StatusSumme;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton bnDokuVwg;
        private System.Windows.Forms.ToolStripButton bnFilterBibliothek;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton bnAdmin;
        private System.Windows.Forms.ToolStripButton bnSQLiteExport;
        /// <summary>
        /// Public, as is lbProgressBar, so code outside the form can move the progress bar and set
        /// its label.
        /// </summary>
        public System.Windows.Forms.ToolStripProgressBar pbSQLite;
        private System.Windows.Forms.ToolStripButton btnUeber;
        private System.Windows.Forms.ToolStripButton bnSonderfunktionen;
        private System.Windows.Forms.ToolStripButton bnBerichte;
        private System.Windows.Forms.ContextMenuStrip contextMenuDataGrid;
        private System.Windows.Forms.ToolStripMenuItem tabelleNeuLadenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem persönlicheEinstellungenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cmPersEinSpeichern;
        private System.Windows.Forms.ToolStripMenuItem cmPersEinLoeschen;
        private System.Windows.Forms.ToolStripStatusLabel StatusZeilenAnzahl;
        private System.Windows.Forms.ToolStripStatusLabel StatusZeilenSelektiert;
        private System.Windows.Forms.ToolStripMenuItem SuchenToolStripMenuItem;
        private System.Windows.Forms.PictureBox pbLogos;
        private System.Windows.Forms.ToolStripMenuItem FilterntoolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem SonderfunktionentoolStripMenuItem;
        private System.Windows.Forms.ToolStripButton bnHandbuch;
        public System.Windows.Forms.ToolStripLabel lbProgressBar;
        private System.Windows.Forms.ToolStripStatusLabel StatusBasisVersion;
        private System.Windows.Forms.ToolStripStatusLabel StatusMobil;
        private System.Windows.Forms.ToolStripButton btnUdvMobilRückExportieren;
        private System.Windows.Forms.Timer timerUdvMobil;
        private System.Windows.Forms.ToolStripButton btnUdvMobilTextGrössen;
        private System.Windows.Forms.ToolStripButton bnTabInfo;
        private System.Windows.Forms.ToolStripMenuItem geheZuDatensatzToolStripMenuItem;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEigenschaftsfensterSuche;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorInfo;
        private System.Windows.Forms.ToolStripButton bnTabellenDokumente;
        private System.Windows.Forms.ToolStripMenuItem spaltenbreiteOptimierenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem spaltenanordnungenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem verwaltenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSpalten;
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager;
        private System.Windows.Forms.ToolStripStatusLabel StatusMvAktuell;
        private System.Windows.Forms.ContextMenuStrip contextMenuStatusMaterialisierteSichten;
        private System.Windows.Forms.ToolStripMenuItem _materialisierteSichtenAktualisieren;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorExcel;
        private System.Windows.Forms.ToolStripButton btnTagsAktivieren;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorFilter;
        private System.Windows.Forms.ToolStripButton btnTagsUebernehmen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSuFuBerichte;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorEditieren;
        private System.Windows.Forms.ToolStripButton bnFilterAuswahlNegativ;
        private System.Windows.Forms.ContextMenuStrip contextMenuSpaltenueberschrift;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemHorizontalDarstellen;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemVertikalDarstellen;
        private System.Windows.Forms.ToolStripMenuItem alleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nurSichtbareZeilenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem linksAusgerichtetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zentriertToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rechtsAusgerichtetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SchnellFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem NegativSchnellFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem FindeVorherigesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem FindeNaechstesToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel StatusTabellenCache;
        private System.Windows.Forms.ContextMenuStrip contextMenuTabellenCache;
        private System.Windows.Forms.ToolStripMenuItem _tabellenCacheTabelleNeuLaden;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem _tabellenCacheTabelleNichtCachen;
        private System.Windows.Forms.ToolStripMenuItem _tabellenCacheTabelleCachen;
        private System.Windows.Forms.ToolTip _toolTipStatusStripItems;
        private System.Windows.Forms.ToolStripButton bnKonfigurationsmanagerVerknuepfteUdvInstanzen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerBaumtabellen;
        private System.Windows.Forms.TreeView BaumTabellen;
        private DevExpress.XtraEditors.SearchLookUpEdit sleSucheInTabellenbaum;
        private DevExpress.XtraGrid.Views.Grid.GridView sleSucheInTabellenbaumView;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerFavoriten;
        private System.Windows.Forms.TreeView treeViewFavoriten;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripFavoriten;
        private System.Windows.Forms.ToolStripMenuItem contextMenuStripFavoritenTabelleEntfernenTmsi;
        private System.Windows.Forms.ImageList imageListFavoriten;
        private System.Windows.Forms.ToolStripMenuItem contextMenuStripFavoritenFavoritenUmbenennenTsmi;
        private System.Windows.Forms.ToolStripMenuItem contextMenuStripFavoritenAlsStarttabelleTsmi;
        private System.Windows.Forms.ToolStripMenuItem contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi;

        #endregion Steuerelemente

        #region Properties 

        #region Properties allgemein
        /// <summary>
        /// Gibt die maximale Länge des in einer Spaltenüberschrift angezeigten Strings zurück.
        /// </summary>
        public int MaximaleLaengeSpaltenueberschrift
        {
            // The pattern is built again on every read; it matches any run of whitespace,
            // including tabs and line breaks.
            get
            {
                Regex regexWhitespace = new Regex(@"\s+", RegexOptions.Compiled);

                // -1 is the result when nothing gets measured, i.e. when m_DataGrid is null or has
                // no visible columns.
                int maxHeaderTextSize = -1;
                // Only visible columns count. If m_DataGrid is null, the null-conditional yields
                // null and the empty sequence is used instead, so the loop never runs and the
                // m_DataGrid.Font use inside it cannot be reached with a null grid.
                foreach (DataGridViewColumn column in m_DataGrid?.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible) ?? Enumerable.Empty<DataGridViewColumn>())
                {
                    // Every run of whitespace becomes a line break before measuring, so each word
                    // of the header sits on its own line. The width measured is therefore that of
                    // the longest single word in the header, not of the whole header text, in the
                    // column's own default cell font (without one in the grid's font: Mono's
                    // TextRenderer throws without a font).
                    Size formattedHeaderTextSize = TextRenderer.MeasureText(regexWhitespace.Replace(column.HeaderText, Environment.NewLine), column.DefaultCellStyle.Font ?? m_DataGrid.Font);
                    // Keeps the widest result. For three visible columns measuring 40, 85 and 60
                    // pixels, the value becomes 40, then 85, and stays 85.
                    if (formattedHeaderTextSize.Width > maxHeaderTextSize)
                    {
                        // Only the width is kept; the height, which grows with the number of
                        // words, is ignored.
                        maxHeaderTextSize = formattedHeaderTextSize.Width;
                    }
                }

                // Pixel width of the widest single word across all visible headers; e.g. the
                // header "Anzahl Datensätze gesamt" counts as the width of "Datensätze", since
                // each word is measured on its own line.
                return (maxHeaderTextSize);
            }
        }

        /// <summary>
        /// Read-only from outside; there is no setter, so the name can only be changed through the
        /// field inside the class.
        /// </summary>
        public string DatenQuellenName
        {
            get
            {
                return m_DatenQuellenName;
            }
        }

        /// <summary>
        /// Returns the cache's keys as a new list on each read, so callers can change that list
        /// without affecting the cache; if Keys is null, the ?. gives null.
        /// </summary>
        public List<string> GecacheteTabellen
        {
            get
            {
                return m_tabellenCache.Keys?.ToList();
            }
        }

        /// <summary>
        /// Gibt an, ob der angemeldete User verschlüsselte Dateiinhalte sehen (entschlüsseln) darf.
        /// </summary>
        public Boolean AnwenderDarfVerschluesselteDokumenteLesen { get; private set; } = false;

        /// <summary>
        /// Read-only wrapper; the value comes from the field and cannot be set through this
        /// property.
        /// </summary>
        public string Anwender { get { return m_Anwender; } }

        /// <summary>
        /// Read-only like Anwender.
        /// </summary>
        public string Bereich { get { return m_Bereich; } }

        /// <summary>
        /// Exposes the designer's splash screen manager to code outside the form, which cannot
        /// reach the private field directly.
        /// </summary>
        public SplashScreenManager SplashScreenManager
        {
            get
            {
                return (splashScreenManager);
            }
        }


        #region Anzeigen
        /// <summary>
        /// Public to read but with a private setter, so only this class can change the grid filter.
        /// </summary>
        public string DataGridFilterSQL
        {
            get
            {
                return (m_DataGridFilterSQL);
            }

            private set
            {
                m_DataGridFilterSQL = value;
            }
        }

        /// <summary>
        /// Defaults to 0 until a port is assigned; both reading and writing are public.
        /// </summary>
        public int KommunikationsPort { get; set; } = 0;

        /// <summary>
        /// Null by default, meaning no master table is set.
        /// </summary>
        public string MasterTabelle { get; set; } = null;
        /// <summary>
        /// Returns the set itself, not a copy, so a caller that adds or removes entries changes the
        /// form's own set; it returns null while _detailTabellen is unassigned.
        /// </summary>
        public HashSet<string> DetailTabellen
        {
            get
            {
                return (_detailTabellen);
            }
        }

        /// <summary>
        /// Like DetailTabellen, it hands out the live dictionary, so changes made by callers are
        /// seen by the form; it is null until the field is assigned.
        /// </summary>
        public Dictionary<string, int> AbhaengigeUdvInstanzen
        {
            get
            {
                return (_abhaengigeUdvInstanzen);
            }
        }

        #endregion
        #endregion
        #endregion
    }
}
