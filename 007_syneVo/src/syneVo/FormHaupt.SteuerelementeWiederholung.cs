/*
 * Declares the fields of the main form that hold every control, menu item, image list and timer.
 * InitializeComponent creates these fields, sets their layout, nests them and attaches the event
 * handlers. Declaring a field here gives no control on its own: it stays null until
 * InitializeComponent assigns it.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraSplashScreen;
using Ionic.Zip;
using log4net;
using MathNet.Numerics.LinearAlgebra.Complex;
using Microsoft.Win32;
using Newtonsoft.Json;
using NLog.LayoutRenderers.Wrappers;
using PropertyGridEx;
using StringVerschluesselung;
using System.ComponentModel;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SQLite;
using System.DirectoryServices.AccountManagement;
using System.Runtime.Remoting.Messaging;
using System.Security.AccessControl;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using MoRE_Rechenkern;
using PRJ_MoRE_Vorverarbeitung;
using syvaVio;
using LanlaNix.UpdateChecker;
using LanlaNix.IUpdateInfoService;
using office = Microsoft.Office.Core;
using DevExpress.XtraPrinting;
using static System.Windows.Forms.LinkLabel;
using PRJ_MoRE_UebersetzungDaten;
using System.Net.Http;


namespace syneVo {
    public partial class FormHaupt : System.Windows.Forms.Form {
        /// <summary>
        /// InitializeComponent creates this container first and passes it to the context menus,
        /// image lists, timers and tooltips, so those components are registered with it.
        /// </summary>
        private System.ComponentModel.IContainer components = null; 						
		/// <summary>
		/// InitializeComponent creates this with the WaitForm type and a ClosingDelay of 500 ms.
		/// </summary>
		DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager;
        private ToolStripContainer toolStripContainer1;
        /// <summary>
        /// The left panel, 209 px wide and collapsible, holds the table tree side; the right panel
        /// holds the grid and the property area.
        /// </summary>
        private SplitContainerControl splitContainer1;
        /// <summary>
        /// The top panel keeps the search box, with a fixed splitter at 35 px and a MinSize of 31.
        /// The bottom panel stacks the favorites tree above the table tree.
        /// </summary>
        private SplitContainerControl splitContainerBaumtabellen;
        /// <summary>
        /// Uses the same ItemDrag, DragEnter, DragOver and DragDrop handlers as treeViewFavoriten,
        /// so tables dragged from here reach the favorites through that code.
        /// </summary>
        private TreeView BaumTabellen;
        private SplitContainerControl splitContainer2;
        /// <summary>
        /// AllowUserToAddRows and AllowUserToDeleteRows are false, so rows cannot be added or
        /// removed directly in the grid; deletion goes through bnLoeschen.
        /// </summary>
        private DataGridView dataGridView1;
        private SplitContainerControl splitContainer3;
        private Panel PanelOben;
        private Panel PanelUnten;
        private PictureBox pbLogos;
        private TreeView BaumStruktur;
        /// <summary>
        /// InitializeComponent does not assign this menu to any control's ContextMenuStrip
        /// property. Its Opening handler runs before it is shown.
        /// </summary>
        private ContextMenuStrip contextMenuDataGrid;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private ToolStripMenuItem persönlicheEinstellungenToolStripMenuItem;
        private ContextMenuStrip contextMenuStatusMaterialisierteSichten;
        private ToolStripMenuItem _materialisierteSichtenAktualisieren;
        /// <summary>
        /// Several status labels share StatusStripItems_MouseHover and StatusStripItems_MouseLeave;
        /// this tooltip serves those handlers.
        /// </summary>
        private ToolTip _toolTipStatusStripItems;
        private ContextMenuStrip contextMenuSpaltenueberschrift;
        private ToolStripMenuItem contextMenuItemHorizontalDarstellen;
        private ToolStripMenuItem contextMenuItemVertikalDarstellen;
        private ToolStripMenuItem linksAusgerichtetToolStripMenuItem;
        private ToolStripMenuItem zentriertToolStripMenuItem;
        private ToolStripMenuItem rechtsAusgerichtetToolStripMenuItem;
        private ContextMenuStrip contextMenuTabellenCache;
        private ToolStripMenuItem _tabellenCacheTabelleNeuLaden;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem _tabellenCacheTabelleCachen;
        private ToolStripMenuItem _tabellenCacheTabelleNichtCachen;
        private ToolStripMenuItem verwaltenToolStripMenuItem;
        private ToolStripMenuItem cmPersEinSpeichern;
        private ToolStripMenuItem cmPersEinLoeschen;
        private ToolStripMenuItem tabelleNeuLadenToolStripMenuItem;
		private ToolStripMenuItem geheZuDatensatzToolStripMenuItem;
		private ToolStripMenuItem FindeVorherigesToolStripMenuItem;
		private ToolStripMenuItem FindeNaechstesToolStripMenuItem;
		private ToolStripMenuItem FilterntoolStripMenuItem;
		/// <summary>
		/// Shares bnFilterAuswahl_Click with NegativSchnellFilterToolStripMenuItem and both filter
		/// buttons. The string Tag, "false" here and "true" on the negative item, is the only
		/// setting that tells them apart.
		/// </summary>
		private ToolStripMenuItem SchnellFilterToolStripMenuItem;
		private ToolStripMenuItem NegativSchnellFilterToolStripMenuItem;
		private ToolStripMenuItem SuchenToolStripMenuItem;
		private ToolStripMenuItem SonderfunktionentoolStripMenuItem;
		private ToolStripMenuItem spaltenbreiteOptimierenToolStripMenuItem;
		private ToolStripMenuItem alleToolStripMenuItem;
		private ToolStripMenuItem nurSichtbareZeilenToolStripMenuItem;
		private ToolStripSeparator toolStripSeparatorSpalten;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripSeparator toolStripSeparator10;
		private ToolStripSeparator toolStripSeparator7;
        /// <summary>
        /// Both of these and splitContainer4 and 5 use a fixed 30 px header panel with a background
        /// image and a white caption label above the content.
        /// </summary>
        private SplitContainer splitContainer6;
        private SplitContainer splitContainer7;
        private System.Windows.Forms.Label labelUnten;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton bnAccessOeffnen;
        private System.Windows.Forms.ToolStripButton bnAdmin;
        private System.Windows.Forms.ToolStripButton bnPruefen;
        private System.Windows.Forms.ToolStripButton bnBaumTabellenAufbauen;
        private System.Windows.Forms.ToolStripButton bnSQLiteExport;
        private System.Windows.Forms.ToolStripButton btnUdvMobilRückExportieren;
        private System.Windows.Forms.ToolStripButton bnHandbuch;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripContainer toolStripContainer2;
        private System.Windows.Forms.ToolStripStatusLabel StatusBasisVersion;
        private System.Windows.Forms.ToolStripStatusLabel StatusTabellenCache;
        private System.Windows.Forms.ToolStripStatusLabel StatusMobil;
        private System.Windows.Forms.ToolStripStatusLabel StatusEditModus;
        private System.Windows.Forms.ToolStripStatusLabel StatusFilter;
        private System.Windows.Forms.ToolStripStatusLabel Fachschale;
        private System.Windows.Forms.ToolStripStatusLabel StatusZeilenAnzahl;
        private System.Windows.Forms.ToolStripStatusLabel StatusZeilenSelektiert;
        private System.Windows.Forms.ToolStripStatusLabel StatusSumme;
        private System.Windows.Forms.ToolStripStatusLabel StatusMvAktuell;
        private System.Windows.Forms.Label lblStruktur;
        private System.Windows.Forms.Label labelEigFen;
        private System.Windows.Forms.Label labelDataGrid;
        private System.Windows.Forms.ToolStrip toolStripDataGrid;
        private System.Windows.Forms.ToolStripButton bnFilter;
        /// <summary>
        /// Its Tag is "false", while bnFilterAuswahlNegativ's is "true"; both call the same click
        /// handler.
        /// </summary>
        private System.Windows.Forms.ToolStripButton bnFilterAuswahl;
        private System.Windows.Forms.ToolStripButton bnFilterAuswahlNegativ;
        private System.Windows.Forms.ToolStripButton bnFilterBibliothek;
        /// <summary>
        /// Starts disabled.
        /// </summary>
        private System.Windows.Forms.ToolStripButton bnFilterLoeschen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Its Click goes straight to LadeGespeicherteKonfigurationen, and it gets no tooltip text.
        /// </summary>
        private System.Windows.Forms.ToolStripButton bnKonfigurationsmanagerVerknuepfteUdvInstanzen;
        private System.Windows.Forms.ToolStripButton bnExcel;
        private System.Windows.Forms.ToolStripButton bnStatistik;
        /// <summary>
        /// bnSonderfunktionen and bnBerichte both start disabled, with tooltips saying none are
        /// available.
        /// </summary>
        private System.Windows.Forms.ToolStripButton bnSonderfunktionen;
        private System.Windows.Forms.ToolStripButton bnBerichte;
        private System.Windows.Forms.ToolStripButton bnErsetzen;
        private System.Windows.Forms.ToolStripButton bnLoeschen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorEditieren;
        private System.Windows.Forms.ToolStripButton bnTabInfo;
        private System.Windows.Forms.ToolStripButton bnTabellenDokumente;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorInfo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSuFuBerichte;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorTags;
        /// <summary>
        /// Handles both Click and CheckedChanged. CheckOnClick is left false, so a click does not
        /// toggle Checked by itself.
        /// </summary>
        private System.Windows.Forms.ToolStripButton btnTagsAktivieren;
        private System.Windows.Forms.ToolStripButton btnTagsUebernehmen;
        /// <summary>
        /// lbProgressBar and pbSQLite sit at the end of toolStrip1 and start hidden.
        /// </summary>
        private System.Windows.Forms.ToolStripLabel lbProgressBar;
        private System.Windows.Forms.ToolStripProgressBar pbSQLite;
        private System.Windows.Forms.ToolStripButton btnUdvMobilTextGrössen;
        private SplitContainerControl splitContainerFavoriten;
        /// <summary>
        /// Starts with one root node, named "Root" and labelled "Favoriten". Label editing is on
        /// and passes through the BeforeLabelEdit and AfterLabelEdit handlers.
        /// </summary>
        private TreeView treeViewFavoriten;
        /// <summary>
        /// Image index 0 is the favorites icon, used as the default and selected image; index 2 is
        /// the start table icon.
        /// </summary>
        private ImageList imageListFavoriten;
        private ImageList imageListTextEditor;
        private Panel toolBarPanel;
        /// <summary>
        /// Ticks every 600 ms. timerUdvMobil ticks every 1000 ms. InitializeComponent enables
        /// neither timer.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer timerUdvMobil;
        private System.Windows.Forms.ToolStripButton btnUeber;
        /// <summary>
        /// Its popup view cannot be edited and shows no headers, indicator or find panel, with a
        /// find delay of 250 ms. Picking a row raises sleSucheInTabellenbaumView_RowClick.
        /// </summary>
        private DevExpress.XtraEditors.SearchLookUpEdit sleSucheInTabellenbaum;
        private DevExpress.XtraGrid.Views.Grid.GridView sleSucheInTabellenbaumView;
        private ContextMenuStrip contextMenuStripFavoriten;
        private ToolStripMenuItem contextMenuStripFavoritenTabelleEntfernenTmsi;
        private ToolStripMenuItem contextMenuStripFavoritenAlsStarttabelleTsmi;
        private ToolStripMenuItem contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi;
        private ToolStripMenuItem contextMenuStripFavoritenFavoritenUmbenennenTsmi;
        /// <summary>
        /// BaumTabellen and BaumStruktur both use this list, with index 0 as their default image.
        /// </summary>
        private ImageList ImageListBaumStruktur;
        private ToolStripSeparator toolStripSeparatorExcel;
        private ToolStripSeparator toolStripSeparator3;
        /// <summary>
        /// DisableTextEditor limits input to choosing from the list. The control sits at x 182 in
        /// the panel it shares with EigFen.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEigenschaftsfensterSuche;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton bnExcelEigFen;
        /// <summary>
        /// Of the four record buttons on EigFen's toolbar, bnDatensatzOk and bnDatensatzVerwerfen
        /// start disabled. InitializeComponent wires no Click handler to any of the four.
        /// </summary>
        private ToolStripButton bnDatensatzNeu;
        private ToolStripButton bnDatensatzOk;
        private ToolStripButton bnDatensatzVerwerfen;
        private ToolStripButton bnDokuVwg;
        /// <summary>
        /// ShowCustomProperties is true. Its built-in ToolStrip is filled with the record, Excel
        /// and document buttons, and edits raise EigFen_PropertyValueChanged.
        /// </summary>
        private PropertyGridEx.PropertyGridEx EigFen;
        private ToolStripSeparator toolStripSeparator5;
        private Label labelTabellen;
    }
}
