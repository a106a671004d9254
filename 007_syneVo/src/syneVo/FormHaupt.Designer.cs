#region Using Directives

using DevExpress.XtraSplashScreen;
using System;
using System.Data.Common;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using log4net;
using System.Data.SQLite;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using System.Xml.Serialization;
using PropertyGridEx;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.ServiceModel;
using System.Threading;
using Ionic.Zip;
using System.DirectoryServices;
using System.Data.OleDb;
using System.DirectoryServices.AccountManagement;
using StringVerschluesselung;
using System.ComponentModel;
using office = Microsoft.Office.Core;
using System.Runtime.Remoting.Messaging;
using syvaVio;
using System.Drawing.Printing;
using static LanlaNix.UpdateChecker;
using static LanlaNix.IUpdateInfoService;
using Newtonsoft.Json;
using static System.Windows.Forms.LinkLabel;
using PRJ_MoRE_UebersetzungDaten;
using System.Net.Http;

#endregion

namespace syneVo {
	public partial class FormHaupt : System.Windows.Forms.Form {

        #region Windows-Form-Designer generated code
        /// <summary>
        /// KeyPreview is set so that FormHaupt_KeyDown sees shortcut keys before the focused
        /// control does. All layout is suspended until every child has been configured, then
        /// resumed in reverse nesting order.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormHaupt));
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Favoriten");
            this.splashScreenManager = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(global::syneVo.WaitForm), true, true, true);
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.splitContainer1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.splitContainer6 = new System.Windows.Forms.SplitContainer();
            this.labelTabellen = new System.Windows.Forms.Label();
            this.splitContainerBaumtabellen = new DevExpress.XtraEditors.SplitContainerControl();
            this.sleSucheInTabellenbaum = new DevExpress.XtraEditors.SearchLookUpEdit();
            this.sleSucheInTabellenbaumView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.splitContainerFavoriten = new DevExpress.XtraEditors.SplitContainerControl();
            this.treeViewFavoriten = new System.Windows.Forms.TreeView();
            this.contextMenuStripFavoriten = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuStripFavoritenTabelleEntfernenTmsi = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripFavoritenFavoritenUmbenennenTsmi = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripFavoritenAlsStarttabelleTsmi = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListFavoriten = new System.Windows.Forms.ImageList(this.components);
            this.BaumTabellen = new System.Windows.Forms.TreeView();
            this.ImageListBaumStruktur = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer2 = new DevExpress.XtraEditors.SplitContainerControl();
            this.splitContainer7 = new System.Windows.Forms.SplitContainer();
            this.toolStripDataGrid = new System.Windows.Forms.ToolStrip();
            this.bnFilter = new System.Windows.Forms.ToolStripButton();
            this.bnFilterAuswahl = new System.Windows.Forms.ToolStripButton();
            this.bnFilterAuswahlNegativ = new System.Windows.Forms.ToolStripButton();
            this.bnFilterBibliothek = new System.Windows.Forms.ToolStripButton();
            this.bnFilterLoeschen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorFilter = new System.Windows.Forms.ToolStripSeparator();
            this.btnTagsAktivieren = new System.Windows.Forms.ToolStripButton();
            this.btnTagsUebernehmen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.bnKonfigurationsmanagerVerknuepfteUdvInstanzen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorTags = new System.Windows.Forms.ToolStripSeparator();
            this.bnExcel = new System.Windows.Forms.ToolStripButton();
            this.bnStatistik = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorExcel = new System.Windows.Forms.ToolStripSeparator();
            this.bnSonderfunktionen = new System.Windows.Forms.ToolStripButton();
            this.bnBerichte = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorSuFuBerichte = new System.Windows.Forms.ToolStripSeparator();
            this.bnErsetzen = new System.Windows.Forms.ToolStripButton();
            this.bnLoeschen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorEditieren = new System.Windows.Forms.ToolStripSeparator();
            this.bnTabInfo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorInfo = new System.Windows.Forms.ToolStripSeparator();
            this.bnTabellenDokumente = new System.Windows.Forms.ToolStripButton();
            this.labelDataGrid = new System.Windows.Forms.Label();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.splitContainer3 = new DevExpress.XtraEditors.SplitContainerControl();
            this.splitContainer4 = new System.Windows.Forms.SplitContainer();
            this.labelEigFen = new System.Windows.Forms.Label();
            this.comboBoxEigenschaftsfensterSuche = new DevExpress.XtraEditors.ComboBoxEdit();
            this.EigFen = new PropertyGridEx.PropertyGridEx();
            this.bnDatensatzNeu = new System.Windows.Forms.ToolStripButton();
            this.bnDatensatzOk = new System.Windows.Forms.ToolStripButton();
            this.bnDatensatzVerwerfen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.bnExcelEigFen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.bnDokuVwg = new System.Windows.Forms.ToolStripButton();
            this.splitContainer5 = new System.Windows.Forms.SplitContainer();
            this.lblStruktur = new System.Windows.Forms.Label();
            this.BaumStruktur = new System.Windows.Forms.TreeView();
            this.PanelOben = new System.Windows.Forms.Panel();
            this.pbLogos = new System.Windows.Forms.PictureBox();
            this.PanelUnten = new System.Windows.Forms.Panel();
            this.labelUnten = new System.Windows.Forms.Label();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.bnAccessOeffnen = new System.Windows.Forms.ToolStripButton();
            this.bnPruefen = new System.Windows.Forms.ToolStripButton();
            this.bnBaumTabellenAufbauen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.bnAdmin = new System.Windows.Forms.ToolStripButton();
            this.bnSQLiteExport = new System.Windows.Forms.ToolStripButton();
            this.btnUdvMobilRückExportieren = new System.Windows.Forms.ToolStripButton();
            this.btnUdvMobilTextGrössen = new System.Windows.Forms.ToolStripButton();
            this.btnUeber = new System.Windows.Forms.ToolStripButton();
            this.bnHandbuch = new System.Windows.Forms.ToolStripButton();
            this.pbSQLite = new System.Windows.Forms.ToolStripProgressBar();
            this.lbProgressBar = new System.Windows.Forms.ToolStripLabel();
            this.contextMenuDataGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tabelleNeuLadenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.SuchenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FindeVorherigesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FindeNaechstesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FilterntoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SchnellFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NegativSchnellFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SonderfunktionentoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.geheZuDatensatzToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.spaltenbreiteOptimierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nurSichtbareZeilenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spaltenanordnungenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.verwaltenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorSpalten = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.persönlicheEinstellungenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmPersEinSpeichern = new System.Windows.Forms.ToolStripMenuItem();
            this.cmPersEinLoeschen = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusMobil = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusEditModus = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusFilter = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusBasisVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.Fachschale = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusZeilenAnzahl = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusZeilenSelektiert = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusSumme = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusMvAktuell = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusTabellenCache = new System.Windows.Forms.ToolStripStatusLabel();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.toolStripContainer2 = new System.Windows.Forms.ToolStripContainer();
            this.imageListTextEditor = new System.Windows.Forms.ImageList(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timerUdvMobil = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStatusMaterialisierteSichten = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._materialisierteSichtenAktualisieren = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuSpaltenueberschrift = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuItemHorizontalDarstellen = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemVertikalDarstellen = new System.Windows.Forms.ToolStripMenuItem();
            this.linksAusgerichtetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zentriertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rechtsAusgerichtetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuTabellenCache = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._tabellenCacheTabelleNeuLaden = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._tabellenCacheTabelleCachen = new System.Windows.Forms.ToolStripMenuItem();
            this._tabellenCacheTabelleNichtCachen = new System.Windows.Forms.ToolStripMenuItem();
            this._toolTipStatusStripItems = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1.Panel1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1.Panel2)).BeginInit();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer6)).BeginInit();
            this.splitContainer6.Panel1.SuspendLayout();
            this.splitContainer6.Panel2.SuspendLayout();
            this.splitContainer6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerBaumtabellen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerBaumtabellen.Panel1)).BeginInit();
            this.splitContainerBaumtabellen.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerBaumtabellen.Panel2)).BeginInit();
            this.splitContainerBaumtabellen.Panel2.SuspendLayout();
            this.splitContainerBaumtabellen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sleSucheInTabellenbaum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sleSucheInTabellenbaumView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerFavoriten)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerFavoriten.Panel1)).BeginInit();
            this.splitContainerFavoriten.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerFavoriten.Panel2)).BeginInit();
            this.splitContainerFavoriten.Panel2.SuspendLayout();
            this.splitContainerFavoriten.SuspendLayout();
            this.contextMenuStripFavoriten.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2.Panel1)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2.Panel2)).BeginInit();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer7)).BeginInit();
            this.splitContainer7.Panel1.SuspendLayout();
            this.splitContainer7.Panel2.SuspendLayout();
            this.splitContainer7.SuspendLayout();
            this.toolStripDataGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3.Panel1)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3.Panel2)).BeginInit();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).BeginInit();
            this.splitContainer4.Panel1.SuspendLayout();
            this.splitContainer4.Panel2.SuspendLayout();
            this.splitContainer4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEigenschaftsfensterSuche.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer5)).BeginInit();
            this.splitContainer5.Panel1.SuspendLayout();
            this.splitContainer5.Panel2.SuspendLayout();
            this.splitContainer5.SuspendLayout();
            this.PanelOben.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogos)).BeginInit();
            this.PanelUnten.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.contextMenuDataGrid.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.toolStripContainer2.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer2.ContentPanel.SuspendLayout();
            this.toolStripContainer2.SuspendLayout();
            this.contextMenuStatusMaterialisierteSichten.SuspendLayout();
            this.contextMenuSpaltenueberschrift.SuspendLayout();
            this.contextMenuTabellenCache.SuspendLayout();
            this.SuspendLayout();
            // 
            // splashScreenManager
            // 
            this.splashScreenManager.ClosingDelay = 500;
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.splitContainer1);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.PanelOben);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.PanelUnten);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(1373, 760);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(1373, 785);
            this.toolStripContainer1.TabIndex = 0;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // splitContainer1
            // 
            this.splitContainer1.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel1;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 80);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer6);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(1373, 655);
            this.splitContainer1.SplitterPosition = 209;
            this.splitContainer1.TabIndex = 2;
            // 
            // splitContainer6
            // 
            this.splitContainer6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer6.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer6.IsSplitterFixed = true;
            this.splitContainer6.Location = new System.Drawing.Point(0, 0);
            this.splitContainer6.Name = "splitContainer6";
            this.splitContainer6.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer6.Panel1
            // 
            this.splitContainer6.Panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.splitContainer6.Panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("splitContainer6.Panel1.BackgroundImage")));
            this.splitContainer6.Panel1.Controls.Add(this.labelTabellen);
            // 
            // splitContainer6.Panel2
            // 
            this.splitContainer6.Panel2.Controls.Add(this.splitContainerBaumtabellen);
            this.splitContainer6.Size = new System.Drawing.Size(209, 655);
            this.splitContainer6.SplitterDistance = 30;
            this.splitContainer6.TabIndex = 0;
            // 
            // labelTabellen
            // 
            this.labelTabellen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelTabellen.AutoSize = true;
            this.labelTabellen.BackColor = System.Drawing.Color.Transparent;
            this.labelTabellen.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTabellen.ForeColor = System.Drawing.Color.White;
            this.labelTabellen.Location = new System.Drawing.Point(4, 6);
            this.labelTabellen.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.labelTabellen.Name = "labelTabellen";
            this.labelTabellen.Size = new System.Drawing.Size(127, 16);
            this.labelTabellen.TabIndex = 0;
            this.labelTabellen.Text = "Sachdatentabellen";
            // 
            // splitContainerBaumtabellen
            // 
            this.splitContainerBaumtabellen.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel1;
            this.splitContainerBaumtabellen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerBaumtabellen.Horizontal = false;
            this.splitContainerBaumtabellen.IsSplitterFixed = true;
            this.splitContainerBaumtabellen.Location = new System.Drawing.Point(0, 0);
            this.splitContainerBaumtabellen.Name = "splitContainerBaumtabellen";
            // 
            // splitContainerBaumtabellen.Panel1
            // 
            this.splitContainerBaumtabellen.Panel1.Controls.Add(this.sleSucheInTabellenbaum);
            this.splitContainerBaumtabellen.Panel1.MinSize = 31;
            this.splitContainerBaumtabellen.Panel1.Text = "Panel1";
            // 
            // splitContainerBaumtabellen.Panel2
            // 
            this.splitContainerBaumtabellen.Panel2.Controls.Add(this.splitContainerFavoriten);
            this.splitContainerBaumtabellen.Panel2.Text = "Panel2";
            this.splitContainerBaumtabellen.Size = new System.Drawing.Size(209, 621);
            this.splitContainerBaumtabellen.SplitterPosition = 35;
            this.splitContainerBaumtabellen.TabIndex = 1;
            this.splitContainerBaumtabellen.SplitGroupPanelCollapsed += new DevExpress.XtraEditors.SplitGroupPanelCollapsedEventHandler(this.splitContainerBaumtabellen_SplitGroupPanelCollapsed);
            // 
            // sleSucheInTabellenbaum
            // 
            this.sleSucheInTabellenbaum.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sleSucheInTabellenbaum.Location = new System.Drawing.Point(4, 5);
            this.sleSucheInTabellenbaum.Name = "sleSucheInTabellenbaum";
            this.sleSucheInTabellenbaum.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.sleSucheInTabellenbaum.Properties.NullText = "Suchbegriff eingeben...";
            this.sleSucheInTabellenbaum.Properties.Padding = new System.Windows.Forms.Padding(2);
            this.sleSucheInTabellenbaum.Properties.PopupView = this.sleSucheInTabellenbaumView;
            this.sleSucheInTabellenbaum.Properties.ShowClearButton = false;
            this.sleSucheInTabellenbaum.Size = new System.Drawing.Size(199, 24);
            this.sleSucheInTabellenbaum.TabIndex = 0;
            this.sleSucheInTabellenbaum.ToolTip = "Suche im Tabellenbaum";
            this.sleSucheInTabellenbaum.Popup += new System.EventHandler(this.sleSucheInTabellenbaum_Popup);
            this.sleSucheInTabellenbaum.Enter += new System.EventHandler(this.sleSucheInTabellenbaum_Enter);
            // 
            // sleSucheInTabellenbaumView
            // 
            this.sleSucheInTabellenbaumView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.sleSucheInTabellenbaumView.Name = "sleSucheInTabellenbaumView";
            this.sleSucheInTabellenbaumView.OptionsBehavior.Editable = false;
            this.sleSucheInTabellenbaumView.OptionsFind.AllowFindPanel = false;
            this.sleSucheInTabellenbaumView.OptionsFind.FindDelay = 250;
            this.sleSucheInTabellenbaumView.OptionsFind.ShowClearButton = false;
            this.sleSucheInTabellenbaumView.OptionsFind.ShowFindButton = false;
            this.sleSucheInTabellenbaumView.OptionsMenu.ShowAutoFilterRowItem = false;
            this.sleSucheInTabellenbaumView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.sleSucheInTabellenbaumView.OptionsView.EnableAppearanceEvenRow = true;
            this.sleSucheInTabellenbaumView.OptionsView.ShowColumnHeaders = false;
            this.sleSucheInTabellenbaumView.OptionsView.ShowGroupPanel = false;
            this.sleSucheInTabellenbaumView.OptionsView.ShowIndicator = false;
            this.sleSucheInTabellenbaumView.RowClick += new DevExpress.XtraGrid.Views.Grid.RowClickEventHandler(this.sleSucheInTabellenbaumView_RowClick);
            // 
            // splitContainerFavoriten
            // 
            this.splitContainerFavoriten.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerFavoriten.Horizontal = false;
            this.splitContainerFavoriten.Location = new System.Drawing.Point(0, 0);
            this.splitContainerFavoriten.Name = "splitContainerFavoriten";
            // 
            // splitContainerFavoriten.Panel1
            // 
            this.splitContainerFavoriten.Panel1.Controls.Add(this.treeViewFavoriten);
            this.splitContainerFavoriten.Panel1.Text = "Panel1";
            // 
            // splitContainerFavoriten.Panel2
            // 
            this.splitContainerFavoriten.Panel2.Controls.Add(this.BaumTabellen);
            this.splitContainerFavoriten.Panel2.Text = "Panel2";
            this.splitContainerFavoriten.Size = new System.Drawing.Size(209, 576);
            this.splitContainerFavoriten.SplitterPosition = 20;
            this.splitContainerFavoriten.TabIndex = 2;
            // 
            // treeViewFavoriten
            // 
            this.treeViewFavoriten.AllowDrop = true;
            this.treeViewFavoriten.ContextMenuStrip = this.contextMenuStripFavoriten;
            this.treeViewFavoriten.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewFavoriten.ImageIndex = 0;
            this.treeViewFavoriten.ImageList = this.imageListFavoriten;
            this.treeViewFavoriten.LabelEdit = true;
            this.treeViewFavoriten.Location = new System.Drawing.Point(0, 0);
            this.treeViewFavoriten.Name = "treeViewFavoriten";
            treeNode1.Name = "Root";
            treeNode1.Text = "Favoriten";
            this.treeViewFavoriten.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this.treeViewFavoriten.SelectedImageIndex = 0;
            this.treeViewFavoriten.Size = new System.Drawing.Size(209, 20);
            this.treeViewFavoriten.TabIndex = 0;
            this.treeViewFavoriten.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewFavoriten_BeforeLabelEdit);
            this.treeViewFavoriten.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewFavoriten_AfterLabelEdit);
            this.treeViewFavoriten.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeViewFavoriten_ItemDrag);
            this.treeViewFavoriten.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewFavoriten_AfterSelect);
            this.treeViewFavoriten.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewFavoriten_DragDrop);
            this.treeViewFavoriten.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewFavoriten_DragEnter);
            this.treeViewFavoriten.DragOver += new System.Windows.Forms.DragEventHandler(this.treeViewFavoriten_DragOver);
            this.treeViewFavoriten.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewFavoriten_MouseDown);
            // 
            // contextMenuStripFavoriten
            // 
            this.contextMenuStripFavoriten.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuStripFavoritenTabelleEntfernenTmsi,
            this.contextMenuStripFavoritenFavoritenUmbenennenTsmi,
            this.contextMenuStripFavoritenAlsStarttabelleTsmi,
            this.contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi});
            this.contextMenuStripFavoriten.Name = "contextMenuStripFavoriten";
            this.contextMenuStripFavoriten.Size = new System.Drawing.Size(250, 92);
            this.contextMenuStripFavoriten.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuFavoriten_Opening);
            // 
            // contextMenuStripFavoritenTabelleEntfernenTmsi
            // 
            this.contextMenuStripFavoritenTabelleEntfernenTmsi.Image = global::syneVo.Properties.Resources.Favoriten_entfernen;
            this.contextMenuStripFavoritenTabelleEntfernenTmsi.Name = "contextMenuStripFavoritenTabelleEntfernenTmsi";
            this.contextMenuStripFavoritenTabelleEntfernenTmsi.Size = new System.Drawing.Size(249, 22);
            this.contextMenuStripFavoritenTabelleEntfernenTmsi.Text = "Tabelle entfernen";
            this.contextMenuStripFavoritenTabelleEntfernenTmsi.Click += new System.EventHandler(this.AusFavoritenEntfernenToolStripMenuItem_Click);
            // 
            // contextMenuStripFavoritenFavoritenUmbenennenTsmi
            // 
            this.contextMenuStripFavoritenFavoritenUmbenennenTsmi.Name = "contextMenuStripFavoritenFavoritenUmbenennenTsmi";
            this.contextMenuStripFavoritenFavoritenUmbenennenTsmi.Size = new System.Drawing.Size(249, 22);
            this.contextMenuStripFavoritenFavoritenUmbenennenTsmi.Text = "Tabelle umbenennen";
            this.contextMenuStripFavoritenFavoritenUmbenennenTsmi.Click += new System.EventHandler(this.FavoritenUmbennenToolStripMenuItem_Click);
            // 
            // contextMenuStripFavoritenAlsStarttabelleTsmi
            // 
            this.contextMenuStripFavoritenAlsStarttabelleTsmi.Name = "contextMenuStripFavoritenAlsStarttabelleTsmi";
            this.contextMenuStripFavoritenAlsStarttabelleTsmi.Size = new System.Drawing.Size(249, 22);
            this.contextMenuStripFavoritenAlsStarttabelleTsmi.Text = "Als Starttabelle setzen";
            this.contextMenuStripFavoritenAlsStarttabelleTsmi.Click += new System.EventHandler(this.AlsStarttabelleSetzenToolStripMenuItem_Click);
            // 
            // contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi
            // 
            this.contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi.Name = "contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi";
            this.contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi.Size = new System.Drawing.Size(249, 22);
            this.contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi.Text = "Nicht mehr als Starttabelle setzen";
            this.contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi.Click += new System.EventHandler(this.NichtMehrAlsStarttabelleSetzenToolStripMenuItem_Click);
            // 
            // imageListFavoriten
            // 
            this.imageListFavoriten.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListFavoriten.ImageStream")));
            this.imageListFavoriten.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListFavoriten.Images.SetKeyName(0, "Favoriten.ico");
            this.imageListFavoriten.Images.SetKeyName(1, "PlatzhalterImage.png");
            this.imageListFavoriten.Images.SetKeyName(2, "Starttabelle.ico");
            // 
            // BaumTabellen
            // 
            this.BaumTabellen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BaumTabellen.ImageIndex = 0;
            this.BaumTabellen.ImageList = this.ImageListBaumStruktur;
            this.BaumTabellen.Location = new System.Drawing.Point(0, 0);
            this.BaumTabellen.Name = "BaumTabellen";
            this.BaumTabellen.SelectedImageIndex = 0;
            this.BaumTabellen.Size = new System.Drawing.Size(209, 546);
            this.BaumTabellen.TabIndex = 1;
            this.BaumTabellen.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.BaumTabellen_AfterCollapse);
            this.BaumTabellen.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.BaumTabellen_AfterExpand);
            this.BaumTabellen.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeViewFavoriten_ItemDrag);
            this.BaumTabellen.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.BaumTabellen_BeforeSelect);
            this.BaumTabellen.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.BaumTabellen_AfterSelect);
            this.BaumTabellen.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewFavoriten_DragDrop);
            this.BaumTabellen.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewFavoriten_DragEnter);
            this.BaumTabellen.DragOver += new System.Windows.Forms.DragEventHandler(this.treeViewFavoriten_DragOver);
            this.BaumTabellen.Enter += new System.EventHandler(this.BaumTabellen_Enter);
            // 
            // ImageListBaumStruktur
            // 
            this.ImageListBaumStruktur.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListBaumStruktur.ImageStream")));
            this.ImageListBaumStruktur.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageListBaumStruktur.Images.SetKeyName(0, "pfeil1.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(1, "Ordner1.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(2, "Ordner1a.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(3, "Ordner2.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(4, "Ordner2a.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(5, "Ordner3.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(6, "Ordner3a.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(7, "Ordner4.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(8, "Ordner4a.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(9, "Ordner.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(10, "Ordner5a.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(11, "ordner6.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(12, "ico00055.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(13, "icon12.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(14, "ncg_graphik_optionen.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(15, "NeuerDatensatz16x16.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(16, "OrdnerLeer16x16.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(17, "Sonne16x16.ico");
            // 
            // splitContainer2
            // 
            this.splitContainer2.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel2;
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer7);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer3);
            this.splitContainer2.Size = new System.Drawing.Size(1154, 655);
            this.splitContainer2.SplitterPosition = 326;
            this.splitContainer2.TabIndex = 0;
            // 
            // splitContainer7
            // 
            this.splitContainer7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer7.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer7.IsSplitterFixed = true;
            this.splitContainer7.Location = new System.Drawing.Point(0, 0);
            this.splitContainer7.Name = "splitContainer7";
            this.splitContainer7.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer7.Panel1
            // 
            this.splitContainer7.Panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.splitContainer7.Panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("splitContainer7.Panel1.BackgroundImage")));
            this.splitContainer7.Panel1.Controls.Add(this.toolStripDataGrid);
            this.splitContainer7.Panel1.Controls.Add(this.labelDataGrid);
            // 
            // splitContainer7.Panel2
            // 
            this.splitContainer7.Panel2.Controls.Add(this.dataGridView1);
            this.splitContainer7.Size = new System.Drawing.Size(818, 655);
            this.splitContainer7.SplitterDistance = 30;
            this.splitContainer7.TabIndex = 1;
            // 
            // toolStripDataGrid
            // 
            this.toolStripDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.toolStripDataGrid.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripDataGrid.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripDataGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bnFilter,
            this.bnFilterAuswahl,
            this.bnFilterAuswahlNegativ,
            this.bnFilterBibliothek,
            this.bnFilterLoeschen,
            this.toolStripSeparatorFilter,
            this.btnTagsAktivieren,
            this.btnTagsUebernehmen,
            this.toolStripSeparator2,
            this.bnKonfigurationsmanagerVerknuepfteUdvInstanzen,
            this.toolStripSeparatorTags,
            this.bnExcel,
            this.bnStatistik,
            this.toolStripSeparatorExcel,
            this.bnSonderfunktionen,
            this.bnBerichte,
            this.toolStripSeparatorSuFuBerichte,
            this.bnErsetzen,
            this.bnLoeschen,
            this.toolStripSeparatorEditieren,
            this.bnTabInfo,
            this.toolStripSeparatorInfo,
            this.bnTabellenDokumente});
            this.toolStripDataGrid.Location = new System.Drawing.Point(426, 3);
            this.toolStripDataGrid.Name = "toolStripDataGrid";
            this.toolStripDataGrid.Size = new System.Drawing.Size(390, 25);
            this.toolStripDataGrid.TabIndex = 1;
            this.toolStripDataGrid.Text = "toolStrip2";
            // 
            // bnFilter
            // 
            this.bnFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnFilter.Image = ((System.Drawing.Image)(resources.GetObject("bnFilter.Image")));
            this.bnFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnFilter.Name = "bnFilter";
            this.bnFilter.Size = new System.Drawing.Size(23, 22);
            this.bnFilter.Text = "toolStripButton1";
            this.bnFilter.ToolTipText = "Datensätze filtern";
            this.bnFilter.Click += new System.EventHandler(this.bnFilter_Click);
            // 
            // bnFilterAuswahl
            // 
            this.bnFilterAuswahl.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnFilterAuswahl.Image = ((System.Drawing.Image)(resources.GetObject("bnFilterAuswahl.Image")));
            this.bnFilterAuswahl.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnFilterAuswahl.Name = "bnFilterAuswahl";
            this.bnFilterAuswahl.Size = new System.Drawing.Size(23, 22);
            this.bnFilterAuswahl.Tag = "false";
            this.bnFilterAuswahl.Text = "Filter entsprechend der Auswahl";
            this.bnFilterAuswahl.ToolTipText = "Filter entsprechend der Auswahl \r\nStrg+Q";
            this.bnFilterAuswahl.Click += new System.EventHandler(this.bnFilterAuswahl_Click);
            // 
            // bnFilterAuswahlNegativ
            // 
            this.bnFilterAuswahlNegativ.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnFilterAuswahlNegativ.Image = ((System.Drawing.Image)(resources.GetObject("bnFilterAuswahlNegativ.Image")));
            this.bnFilterAuswahlNegativ.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnFilterAuswahlNegativ.Name = "bnFilterAuswahlNegativ";
            this.bnFilterAuswahlNegativ.Size = new System.Drawing.Size(23, 22);
            this.bnFilterAuswahlNegativ.Tag = "true";
            this.bnFilterAuswahlNegativ.ToolTipText = "Filter, der der Auswahl nicht entspricht\r\nStrg+Umschalt+Q";
            this.bnFilterAuswahlNegativ.Click += new System.EventHandler(this.bnFilterAuswahl_Click);
            // 
            // bnFilterBibliothek
            // 
            this.bnFilterBibliothek.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnFilterBibliothek.Image = ((System.Drawing.Image)(resources.GetObject("bnFilterBibliothek.Image")));
            this.bnFilterBibliothek.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnFilterBibliothek.Name = "bnFilterBibliothek";
            this.bnFilterBibliothek.Size = new System.Drawing.Size(23, 22);
            this.bnFilterBibliothek.Text = "toolStripButton1";
            this.bnFilterBibliothek.ToolTipText = "vordefinierte Filter";
            this.bnFilterBibliothek.Click += new System.EventHandler(this.bnFilterBibliothek_Click);
            // 
            // bnFilterLoeschen
            // 
            this.bnFilterLoeschen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnFilterLoeschen.Enabled = false;
            this.bnFilterLoeschen.Image = ((System.Drawing.Image)(resources.GetObject("bnFilterLoeschen.Image")));
            this.bnFilterLoeschen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnFilterLoeschen.Name = "bnFilterLoeschen";
            this.bnFilterLoeschen.Size = new System.Drawing.Size(23, 22);
            this.bnFilterLoeschen.Text = "toolStripButton1";
            this.bnFilterLoeschen.ToolTipText = "Filter aufheben";
            this.bnFilterLoeschen.Click += new System.EventHandler(this.bnFilterLoeschen_Click);
            // 
            // toolStripSeparatorFilter
            // 
            this.toolStripSeparatorFilter.Name = "toolStripSeparatorFilter";
            this.toolStripSeparatorFilter.Size = new System.Drawing.Size(6, 25);
            // 
            // btnTagsAktivieren
            // 
            this.btnTagsAktivieren.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnTagsAktivieren.Image = Properties.Resources.Tags_inaktiv;
            this.btnTagsAktivieren.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnTagsAktivieren.Name = "btnTagsAktivieren";
            this.btnTagsAktivieren.Size = new System.Drawing.Size(23, 22);
            this.btnTagsAktivieren.Text = "Marker";
            this.btnTagsAktivieren.ToolTipText = "Marker anzeigen/ausblenden";
            this.btnTagsAktivieren.CheckedChanged += new System.EventHandler(this.btnTagsAktivieren_CheckedChanged);
            this.btnTagsAktivieren.Click += new System.EventHandler(this.btnTagsAktivieren_Click);
            // 
            // btnTagsUebernehmen
            // 
            this.btnTagsUebernehmen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnTagsUebernehmen.Image = Properties.Resources.Tags_uebernehmen;
            this.btnTagsUebernehmen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnTagsUebernehmen.Name = "btnTagsUebernehmen";
            this.btnTagsUebernehmen.Size = new System.Drawing.Size(23, 22);
            this.btnTagsUebernehmen.Text = "Marker übernehmen";
            this.btnTagsUebernehmen.Click += new System.EventHandler(this.btnTagsUebernehmen_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // bnKonfigurationsmanagerVerknuepfteUdvInstanzen
            // 
            this.bnKonfigurationsmanagerVerknuepfteUdvInstanzen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnKonfigurationsmanagerVerknuepfteUdvInstanzen.Image = Properties.Resources.Verknuepft;
            this.bnKonfigurationsmanagerVerknuepfteUdvInstanzen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnKonfigurationsmanagerVerknuepfteUdvInstanzen.Name = "bnKonfigurationsmanagerVerknuepfteUdvInstanzen";
            this.bnKonfigurationsmanagerVerknuepfteUdvInstanzen.Size = new System.Drawing.Size(23, 22);
            this.bnKonfigurationsmanagerVerknuepfteUdvInstanzen.Click += new System.EventHandler(LadeGespeicherteKonfigurationen);
            // 
            // toolStripSeparatorTags
            // 
            this.toolStripSeparatorTags.Name = "toolStripSeparatorTags";
            this.toolStripSeparatorTags.Size = new System.Drawing.Size(6, 25);
            // 
            // bnExcel
            // 
            this.bnExcel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnExcel.Image = ((System.Drawing.Image)(resources.GetObject("bnExcel.Image")));
            this.bnExcel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnExcel.Name = "bnExcel";
            this.bnExcel.Size = new System.Drawing.Size(23, 22);
            this.bnExcel.Text = "toolStripButton1";
            this.bnExcel.ToolTipText = "Tabelle nach Excel schreiben";
            this.bnExcel.Click += new System.EventHandler(this.bnExcel_Click);
            // 
            // bnStatistik
            // 
            this.bnStatistik.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnStatistik.Image = ((System.Drawing.Image)(resources.GetObject("bnStatistik.Image")));
            this.bnStatistik.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnStatistik.Name = "bnStatistik";
            this.bnStatistik.Size = new System.Drawing.Size(23, 22);
            this.bnStatistik.Text = "toolStripButton1";
            this.bnStatistik.ToolTipText = "Statistik ausgeben";
            this.bnStatistik.Click += new System.EventHandler(this.bnStatistik_Click);
            // 
            // toolStripSeparatorExcel
            // 
            this.toolStripSeparatorExcel.Name = "toolStripSeparatorExcel";
            this.toolStripSeparatorExcel.Size = new System.Drawing.Size(6, 25);
            // 
            // bnSonderfunktionen
            // 
            this.bnSonderfunktionen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnSonderfunktionen.Enabled = false;
            this.bnSonderfunktionen.Image = ((System.Drawing.Image)(resources.GetObject("bnSonderfunktionen.Image")));
            this.bnSonderfunktionen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnSonderfunktionen.Name = "bnSonderfunktionen";
            this.bnSonderfunktionen.Size = new System.Drawing.Size(23, 22);
            this.bnSonderfunktionen.Text = "toolStripButton1";
            this.bnSonderfunktionen.ToolTipText = "keine Sonderfunktionen";
            this.bnSonderfunktionen.Click += new System.EventHandler(this.bnSonderfunktionen_Click);
            // 
            // bnBerichte
            // 
            this.bnBerichte.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnBerichte.Enabled = false;
            this.bnBerichte.Image = ((System.Drawing.Image)(resources.GetObject("bnBerichte.Image")));
            this.bnBerichte.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnBerichte.Name = "bnBerichte";
            this.bnBerichte.Size = new System.Drawing.Size(23, 22);
            this.bnBerichte.Text = "toolStripButton1";
            this.bnBerichte.ToolTipText = "keine Berichte definiert";
            this.bnBerichte.Click += new System.EventHandler(this.bnBerichte_Click);
            // 
            // toolStripSeparatorSuFuBerichte
            // 
            this.toolStripSeparatorSuFuBerichte.Name = "toolStripSeparatorSuFuBerichte";
            this.toolStripSeparatorSuFuBerichte.Size = new System.Drawing.Size(6, 25);
            // 
            // bnErsetzen
            // 
            this.bnErsetzen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnErsetzen.Image = ((System.Drawing.Image)(resources.GetObject("bnErsetzen.Image")));
            this.bnErsetzen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnErsetzen.Name = "bnErsetzen";
            this.bnErsetzen.Size = new System.Drawing.Size(23, 22);
            this.bnErsetzen.Text = "toolStripButton1";
            this.bnErsetzen.ToolTipText = "Ersetzen\r\nStrg+R";
            this.bnErsetzen.Click += new System.EventHandler(this.bnErsetzen_Click);
            // 
            // bnLoeschen
            // 
            this.bnLoeschen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnLoeschen.Image = ((System.Drawing.Image)(resources.GetObject("bnLoeschen.Image")));
            this.bnLoeschen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnLoeschen.Name = "bnLoeschen";
            this.bnLoeschen.Size = new System.Drawing.Size(23, 22);
            this.bnLoeschen.Text = "toolStripButton2";
            this.bnLoeschen.ToolTipText = "selektierte Datensätze löschen\r\nEntf";
            this.bnLoeschen.Click += new System.EventHandler(this.bnLoeschen_Click);
            // 
            // toolStripSeparatorEditieren
            // 
            this.toolStripSeparatorEditieren.Name = "toolStripSeparatorEditieren";
            this.toolStripSeparatorEditieren.Size = new System.Drawing.Size(6, 25);
            // 
            // bnTabInfo
            // 
            this.bnTabInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnTabInfo.Image = ((System.Drawing.Image)(resources.GetObject("bnTabInfo.Image")));
            this.bnTabInfo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnTabInfo.Name = "bnTabInfo";
            this.bnTabInfo.Size = new System.Drawing.Size(23, 22);
            this.bnTabInfo.Text = "toolStripButton1";
            this.bnTabInfo.ToolTipText = "Informationen zur Tabelle";
            this.bnTabInfo.Visible = false;
            this.bnTabInfo.Click += new System.EventHandler(this.bnTabInfo_Click);
            // 
            // toolStripSeparatorInfo
            // 
            this.toolStripSeparatorInfo.Name = "toolStripSeparatorInfo";
            this.toolStripSeparatorInfo.Size = new System.Drawing.Size(6, 25);
            // 
            // bnTabellenDokumente
            // 
            this.bnTabellenDokumente.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnTabellenDokumente.Image = ((System.Drawing.Image)(resources.GetObject("bnTabellenDokumente.Image")));
            this.bnTabellenDokumente.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnTabellenDokumente.Name = "bnTabellenDokumente";
            this.bnTabellenDokumente.Size = new System.Drawing.Size(23, 22);
            this.bnTabellenDokumente.Text = "Anleitungen";
            this.bnTabellenDokumente.Click += new System.EventHandler(this.bnTabellenDokumente_Click);
            // 
            // labelDataGrid
            // 
            this.labelDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelDataGrid.AutoSize = true;
            this.labelDataGrid.BackColor = System.Drawing.Color.Transparent;
            this.labelDataGrid.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDataGrid.ForeColor = System.Drawing.Color.White;
            this.labelDataGrid.Location = new System.Drawing.Point(3, 6);
            this.labelDataGrid.Name = "labelDataGrid";
            this.labelDataGrid.Size = new System.Drawing.Size(95, 16);
            this.labelDataGrid.TabIndex = 0;
            this.labelDataGrid.Text = "labelDataGrid";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(818, 621);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.DataSourceChanged += new System.EventHandler(this.dataGridView1_DataSourceChanged);
            this.dataGridView1.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView1_CellBeginEdit);
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            this.dataGridView1.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEnter);
            this.dataGridView1.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellLeave);
            this.dataGridView1.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dataGridView1_DataBindingComplete);
            this.dataGridView1.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView1_DataError);
            this.dataGridView1.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridView1_EditingControlShowing);
            this.dataGridView1.RowHeightChanged += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_RowHeightChanged);
            this.dataGridView1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dataGridView1_Scroll);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            this.dataGridView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseDown);
            // 
            // splitContainer3
            // 
            this.splitContainer3.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel2;
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Horizontal = false;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.splitContainer4);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.splitContainer5);
            this.splitContainer3.Size = new System.Drawing.Size(326, 655);
            this.splitContainer3.SplitterPosition = 280;
            this.splitContainer3.TabIndex = 0;
            // 
            // splitContainer4
            // 
            this.splitContainer4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer4.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer4.IsSplitterFixed = true;
            this.splitContainer4.Location = new System.Drawing.Point(0, 0);
            this.splitContainer4.Name = "splitContainer4";
            this.splitContainer4.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer4.Panel1
            // 
            this.splitContainer4.Panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.splitContainer4.Panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("splitContainer4.Panel1.BackgroundImage")));
            this.splitContainer4.Panel1.Controls.Add(this.labelEigFen);
            // 
            // splitContainer4.Panel2
            // 
            this.splitContainer4.Panel2.Controls.Add(this.comboBoxEigenschaftsfensterSuche);
            this.splitContainer4.Panel2.Controls.Add(this.EigFen);
            this.splitContainer4.Size = new System.Drawing.Size(326, 280);
            this.splitContainer4.SplitterDistance = 30;
            this.splitContainer4.SplitterWidth = 1;
            this.splitContainer4.TabIndex = 0;
            // 
            // labelEigFen
            // 
            this.labelEigFen.AutoSize = true;
            this.labelEigFen.BackColor = System.Drawing.Color.Transparent;
            this.labelEigFen.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelEigFen.ForeColor = System.Drawing.Color.White;
            this.labelEigFen.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelEigFen.Location = new System.Drawing.Point(3, 6);
            this.labelEigFen.Name = "labelEigFen";
            this.labelEigFen.Size = new System.Drawing.Size(96, 16);
            this.labelEigFen.TabIndex = 1;
            this.labelEigFen.Text = "Eigenschaften";
            // 
            // comboBoxEigenschaftsfensterSuche
            // 
            this.comboBoxEigenschaftsfensterSuche.Location = new System.Drawing.Point(182, 3);
            this.comboBoxEigenschaftsfensterSuche.Name = "comboBoxEigenschaftsfensterSuche";
            this.comboBoxEigenschaftsfensterSuche.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEigenschaftsfensterSuche.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEigenschaftsfensterSuche.Size = new System.Drawing.Size(132, 20);
            this.comboBoxEigenschaftsfensterSuche.TabIndex = 3;
            this.comboBoxEigenschaftsfensterSuche.ToolTip = "Eine Eigenschaft wählen";
            this.comboBoxEigenschaftsfensterSuche.Click += new System.EventHandler(this.comboBoxEigenschaftsfensterSuche_Click);
            this.comboBoxEigenschaftsfensterSuche.Enter += new System.EventHandler(this.comboBoxEigenschaftsfensterSuche_Enter);
            this.comboBoxEigenschaftsfensterSuche.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxEigenschaftsfensterSuche_KeyUp);
            // 
            // EigFen
            // 
            this.EigFen.DocCommentDescription.AccessibleName = "";
            this.EigFen.DocCommentDescription.AutoEllipsis = true;
            this.EigFen.DocCommentDescription.Cursor = System.Windows.Forms.Cursors.Default;
            this.EigFen.DocCommentDescription.Location = new System.Drawing.Point(3, 18);
            this.EigFen.DocCommentDescription.Name = "";
            this.EigFen.DocCommentDescription.Size = new System.Drawing.Size(320, 37);
            this.EigFen.DocCommentDescription.TabIndex = 1;
            this.EigFen.DocCommentImage = null;
            this.EigFen.DocCommentTitle.Cursor = System.Windows.Forms.Cursors.Default;
            this.EigFen.DocCommentTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.EigFen.DocCommentTitle.Location = new System.Drawing.Point(3, 3);
            this.EigFen.DocCommentTitle.Name = "";
            this.EigFen.DocCommentTitle.Size = new System.Drawing.Size(320, 15);
            this.EigFen.DocCommentTitle.TabIndex = 0;
            this.EigFen.DocCommentTitle.UseMnemonic = false;
            this.EigFen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EigFen.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EigFen.LineColor = System.Drawing.Color.LightSteelBlue;
            this.EigFen.Location = new System.Drawing.Point(0, 0);
            this.EigFen.Name = "EigFen";
            this.EigFen.SelectedObject = resources.GetObject("EigFen.SelectedObject");
            this.EigFen.ShowCustomProperties = true;
            this.EigFen.Size = new System.Drawing.Size(326, 249);
            this.EigFen.TabIndex = 2;
            // 
            // EigFen.ToolStrip
            // 
            this.EigFen.ToolStrip.AccessibleName = "ToolBar";
            this.EigFen.ToolStrip.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.EigFen.ToolStrip.AllowMerge = false;
            this.EigFen.ToolStrip.AutoSize = false;
            this.EigFen.ToolStrip.CanOverflow = false;
            this.EigFen.ToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.EigFen.ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.EigFen.ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bnDatensatzNeu,
            this.bnDatensatzOk,
            this.bnDatensatzVerwerfen,
            this.toolStripSeparator3,
            this.bnExcelEigFen,
            this.toolStripSeparator4,
            this.bnDokuVwg});
            this.EigFen.ToolStrip.Location = new System.Drawing.Point(0, 1);
            this.EigFen.ToolStrip.Name = "";
            this.EigFen.ToolStrip.Padding = new System.Windows.Forms.Padding(2, 0, 1, 0);
            this.EigFen.ToolStrip.Size = new System.Drawing.Size(326, 25);
            this.EigFen.ToolStrip.TabIndex = 1;
            this.EigFen.ToolStrip.TabStop = true;
            this.EigFen.ToolStrip.Text = "PropertyGridToolBar";
            this.EigFen.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.EigFen_PropertyValueChanged);
            this.EigFen.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.EigFen_SelectedGridItemChanged);
            // 
            // bnDatensatzNeu
            // 
            this.bnDatensatzNeu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnDatensatzNeu.Image = ((System.Drawing.Image)(resources.GetObject("bnDatensatzNeu.Image")));
            this.bnDatensatzNeu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnDatensatzNeu.Name = "bnDatensatzNeu";
            this.bnDatensatzNeu.Size = new System.Drawing.Size(23, 22);
            this.bnDatensatzNeu.Text = "toolStripButton1";
            this.bnDatensatzNeu.ToolTipText = "neuen Datensatz anlegen";
            // 
            // bnDatensatzOk
            // 
            this.bnDatensatzOk.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnDatensatzOk.Enabled = false;
            this.bnDatensatzOk.Image = ((System.Drawing.Image)(resources.GetObject("bnDatensatzOk.Image")));
            this.bnDatensatzOk.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnDatensatzOk.Name = "bnDatensatzOk";
            this.bnDatensatzOk.Size = new System.Drawing.Size(23, 22);
            this.bnDatensatzOk.Text = "toolStripButton1";
            this.bnDatensatzOk.ToolTipText = "neuen Datensatz in Datenbank übernehmen";
            // 
            // bnDatensatzVerwerfen
            // 
            this.bnDatensatzVerwerfen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnDatensatzVerwerfen.Enabled = false;
            this.bnDatensatzVerwerfen.Image = ((System.Drawing.Image)(resources.GetObject("bnDatensatzVerwerfen.Image")));
            this.bnDatensatzVerwerfen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnDatensatzVerwerfen.Name = "bnDatensatzVerwerfen";
            this.bnDatensatzVerwerfen.Size = new System.Drawing.Size(23, 22);
            this.bnDatensatzVerwerfen.Text = "bnDatensatzVerwerfen";
            this.bnDatensatzVerwerfen.ToolTipText = "neuen Datensatz verwerfen";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // bnExcelEigFen
            // 
            this.bnExcelEigFen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnExcelEigFen.Image = ((System.Drawing.Image)(resources.GetObject("bnExcelEigFen.Image")));
            this.bnExcelEigFen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnExcelEigFen.Name = "bnExcelEigFen";
            this.bnExcelEigFen.Size = new System.Drawing.Size(23, 22);
            this.bnExcelEigFen.Text = "Eigenschaftsfenster nach Excel schreiben";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // bnDokuVwg
            // 
            this.bnDokuVwg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnDokuVwg.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnDokuVwg.Name = "bnDokuVwg";
            this.bnDokuVwg.Size = new System.Drawing.Size(23, 22);
            this.bnDokuVwg.Text = "bnDokuVwg";
            this.bnDokuVwg.ToolTipText = "Dokumentenverwaltung";
            // 
            // splitContainer5
            // 
            this.splitContainer5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer5.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer5.IsSplitterFixed = true;
            this.splitContainer5.Location = new System.Drawing.Point(0, 0);
            this.splitContainer5.Name = "splitContainer5";
            this.splitContainer5.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer5.Panel1
            // 
            this.splitContainer5.Panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.splitContainer5.Panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("splitContainer5.Panel1.BackgroundImage")));
            this.splitContainer5.Panel1.Controls.Add(this.lblStruktur);
            // 
            // splitContainer5.Panel2
            // 
            this.splitContainer5.Panel2.Controls.Add(this.BaumStruktur);
            this.splitContainer5.Size = new System.Drawing.Size(326, 365);
            this.splitContainer5.SplitterDistance = 30;
            this.splitContainer5.TabIndex = 0;
            // 
            // lblStruktur
            // 
            this.lblStruktur.AutoSize = true;
            this.lblStruktur.BackColor = System.Drawing.Color.Transparent;
            this.lblStruktur.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStruktur.ForeColor = System.Drawing.Color.White;
            this.lblStruktur.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStruktur.Location = new System.Drawing.Point(3, 6);
            this.lblStruktur.Name = "lblStruktur";
            this.lblStruktur.Size = new System.Drawing.Size(57, 16);
            this.lblStruktur.TabIndex = 2;
            this.lblStruktur.Text = "Struktur";
            // 
            // BaumStruktur
            // 
            this.BaumStruktur.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BaumStruktur.ImageIndex = 0;
            this.BaumStruktur.ImageList = this.ImageListBaumStruktur;
            this.BaumStruktur.Location = new System.Drawing.Point(0, 0);
            this.BaumStruktur.Name = "BaumStruktur";
            this.BaumStruktur.SelectedImageIndex = 0;
            this.BaumStruktur.Size = new System.Drawing.Size(326, 331);
            this.BaumStruktur.TabIndex = 0;
            this.BaumStruktur.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.BaumStruktur_AfterCollapse);
            this.BaumStruktur.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.BaumStruktur_AfterExpand);
            this.BaumStruktur.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.BaumStruktur_AfterSelect);
            this.BaumStruktur.DoubleClick += new System.EventHandler(this.BaumStruktur_DoubleClick);
            // 
            // PanelOben
            // 
            this.PanelOben.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("PanelOben.BackgroundImage")));
            this.PanelOben.Controls.Add(this.pbLogos);
            this.PanelOben.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelOben.Location = new System.Drawing.Point(0, 0);
            this.PanelOben.Name = "PanelOben";
            this.PanelOben.Size = new System.Drawing.Size(1373, 80);
            this.PanelOben.TabIndex = 1;
            // 
            // pbLogos
            // 
            this.pbLogos.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbLogos.BackColor = System.Drawing.Color.Transparent;
            this.pbLogos.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbLogos.Location = new System.Drawing.Point(1133, 0);
            this.pbLogos.Name = "pbLogos";
            this.pbLogos.Size = new System.Drawing.Size(230, 70);
            this.pbLogos.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbLogos.TabIndex = 0;
            this.pbLogos.TabStop = false;
            // 
            // PanelUnten
            // 
            this.PanelUnten.Controls.Add(this.labelUnten);
            this.PanelUnten.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PanelUnten.Location = new System.Drawing.Point(0, 735);
            this.PanelUnten.Name = "PanelUnten";
            this.PanelUnten.Size = new System.Drawing.Size(1373, 25);
            this.PanelUnten.TabIndex = 0;
            // 
            // labelUnten
            // 
            this.labelUnten.AutoSize = true;
            this.labelUnten.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelUnten.Location = new System.Drawing.Point(7, 4);
            this.labelUnten.Name = "labelUnten";
            this.labelUnten.Size = new System.Drawing.Size(58, 13);
            this.labelUnten.TabIndex = 0;
            this.labelUnten.Text = "labelUnten";
            this.labelUnten.Visible = false;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bnAccessOeffnen,
            this.bnPruefen,
            this.bnBaumTabellenAufbauen,
            this.toolStripSeparator5,
            this.bnAdmin,
            this.bnSQLiteExport,
            this.btnUdvMobilRückExportieren,
            this.btnUdvMobilTextGrössen,
            this.btnUeber,
            this.bnHandbuch,
            this.pbSQLite,
            this.lbProgressBar});
            this.toolStrip1.Location = new System.Drawing.Point(3, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(170, 25);
            this.toolStrip1.TabIndex = 0;
            // 
            // bnAccessOeffnen
            // 
            this.bnAccessOeffnen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnAccessOeffnen.Enabled = false;
            this.bnAccessOeffnen.Image = ((System.Drawing.Image)(resources.GetObject("bnAccessOeffnen.Image")));
            this.bnAccessOeffnen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnAccessOeffnen.Name = "bnAccessOeffnen";
            this.bnAccessOeffnen.Size = new System.Drawing.Size(23, 22);
            this.bnAccessOeffnen.Text = "toolStripButton1";
            this.bnAccessOeffnen.ToolTipText = "Parameter-Mdb öffnen";
            this.bnAccessOeffnen.Click += new System.EventHandler(this.bnAccessOeffnen_Click);
            // 
            // bnPruefen
            // 
            this.bnPruefen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnPruefen.Enabled = false;
            this.bnPruefen.Image = ((System.Drawing.Image)(resources.GetObject("bnPruefen.Image")));
            this.bnPruefen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnPruefen.Name = "bnPruefen";
            this.bnPruefen.Size = new System.Drawing.Size(23, 22);
            this.bnPruefen.Text = "toolStripButton1";
            this.bnPruefen.ToolTipText = "Parameter prüfen";
            this.bnPruefen.Click += new System.EventHandler(this.bnPruefen_Click);
            // 
            // bnBaumTabellenAufbauen
            // 
            this.bnBaumTabellenAufbauen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnBaumTabellenAufbauen.Image = ((System.Drawing.Image)(resources.GetObject("bnBaumTabellenAufbauen.Image")));
            this.bnBaumTabellenAufbauen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnBaumTabellenAufbauen.Name = "bnBaumTabellenAufbauen";
            this.bnBaumTabellenAufbauen.Size = new System.Drawing.Size(23, 22);
            this.bnBaumTabellenAufbauen.Text = "Baumstruktur der Tabellen neu aufbauen";
            this.bnBaumTabellenAufbauen.Click += new System.EventHandler(this.bnBaumTabellenAufbauen_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // bnAdmin
            // 
            this.bnAdmin.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnAdmin.Image = ((System.Drawing.Image)(resources.GetObject("bnAdmin.Image")));
            this.bnAdmin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnAdmin.Name = "bnAdmin";
            this.bnAdmin.Size = new System.Drawing.Size(23, 22);
            this.bnAdmin.Text = "bnAdmin";
            this.bnAdmin.ToolTipText = "als Systemverwalter anmelden";
            this.bnAdmin.Click += new System.EventHandler(this.bnAdmin_Click);
            // 
            // bnSQLiteExport
            // 
            this.bnSQLiteExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnSQLiteExport.Enabled = false;
            this.bnSQLiteExport.Image = ((System.Drawing.Image)(resources.GetObject("bnSQLiteExport.Image")));
            this.bnSQLiteExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnSQLiteExport.Name = "bnSQLiteExport";
            this.bnSQLiteExport.Size = new System.Drawing.Size(23, 22);
            this.bnSQLiteExport.Text = "toolStripButton1";
            this.bnSQLiteExport.ToolTipText = "Export nach SQLite";
            this.bnSQLiteExport.Click += new System.EventHandler(this.bnSQLiteExport_Click);
            // 
            // btnUdvMobilRückExportieren
            // 
            this.btnUdvMobilRückExportieren.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnUdvMobilRückExportieren.Image = ((System.Drawing.Image)(resources.GetObject("btnUdvMobilRückExportieren.Image")));
            this.btnUdvMobilRückExportieren.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnUdvMobilRückExportieren.Name = "btnUdvMobilRückExportieren";
            this.btnUdvMobilRückExportieren.Size = new System.Drawing.Size(23, 22);
            this.btnUdvMobilRückExportieren.Text = "toolStripButton1";
            this.btnUdvMobilRückExportieren.ToolTipText = "Änderungen aus mobiler UDV rückexportieren";
            this.btnUdvMobilRückExportieren.Visible = false;
            this.btnUdvMobilRückExportieren.Click += new System.EventHandler(this.btnUdvMobilRückExportieren_Click);
            // 
            // btnUdvMobilTextGrössen
            // 
            this.btnUdvMobilTextGrössen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnUdvMobilTextGrössen.Image = ((System.Drawing.Image)(resources.GetObject("btnUdvMobilTextGrössen.Image")));
            this.btnUdvMobilTextGrössen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnUdvMobilTextGrössen.Name = "btnUdvMobilTextGrössen";
            this.btnUdvMobilTextGrössen.Size = new System.Drawing.Size(23, 22);
            this.btnUdvMobilTextGrössen.Text = "Textgrößen";
            this.btnUdvMobilTextGrössen.Click += new System.EventHandler(this.btnUdvMobilTextGrössen_Click);
            // 
            // btnUeber
            // 
            this.btnUeber.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnUeber.Image = global::syneVo.Properties.Resources.information;
            this.btnUeber.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnUeber.Name = "btnUeber";
            this.btnUeber.Size = new System.Drawing.Size(23, 22);
            this.btnUeber.ToolTipText = "über CyraRia Sachdatenverwaltung\r\n";
            this.btnUeber.Click += new System.EventHandler(this.btnUeber_Click);
            // 
            // bnHandbuch
            // 
            this.bnHandbuch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnHandbuch.Image = global::syneVo.Properties.Resources.News;
            this.bnHandbuch.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.bnHandbuch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnHandbuch.Name = "bnHandbuch";
            this.bnHandbuch.Size = new System.Drawing.Size(23, 22);
            this.bnHandbuch.ToolTipText = "MoRE-Handbuch";
            this.bnHandbuch.Visible = false;
            this.bnHandbuch.Click += new System.EventHandler(this.bnHandbuch_Click);
            // 
            // pbSQLite
            // 
            this.pbSQLite.Name = "pbSQLite";
            this.pbSQLite.Size = new System.Drawing.Size(100, 22);
            this.pbSQLite.Visible = false;
            // 
            // lbProgressBar
            // 
            this.lbProgressBar.BackColor = System.Drawing.Color.MediumBlue;
            this.lbProgressBar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.lbProgressBar.ForeColor = System.Drawing.Color.Blue;
            this.lbProgressBar.Name = "lbProgressBar";
            this.lbProgressBar.Size = new System.Drawing.Size(86, 22);
            this.lbProgressBar.Text = "toolStripLabel1";
            this.lbProgressBar.Visible = false;
            // 
            // contextMenuDataGrid
            // 
            this.contextMenuDataGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tabelleNeuLadenToolStripMenuItem,
            this.toolStripSeparator7,
            this.SuchenToolStripMenuItem,
            this.FindeVorherigesToolStripMenuItem,
            this.FindeNaechstesToolStripMenuItem,
            this.FilterntoolStripMenuItem,
            this.SchnellFilterToolStripMenuItem,
            this.NegativSchnellFilterToolStripMenuItem,
            this.SonderfunktionentoolStripMenuItem,
            this.geheZuDatensatzToolStripMenuItem,
            this.toolStripSeparator6,
            this.spaltenbreiteOptimierenToolStripMenuItem,
            this.spaltenanordnungenToolStripMenuItem,
            this.toolStripSeparator10,
            this.persönlicheEinstellungenToolStripMenuItem});
            this.contextMenuDataGrid.Name = "contextMenuDataGrid";
            this.contextMenuDataGrid.Size = new System.Drawing.Size(301, 286);
            this.contextMenuDataGrid.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuDataGrid_Opening);
            // 
            // tabelleNeuLadenToolStripMenuItem
            // 
            this.tabelleNeuLadenToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("tabelleNeuLadenToolStripMenuItem.Image")));
            this.tabelleNeuLadenToolStripMenuItem.Name = "tabelleNeuLadenToolStripMenuItem";
            this.tabelleNeuLadenToolStripMenuItem.ShortcutKeyDisplayString = "F5";
            this.tabelleNeuLadenToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.tabelleNeuLadenToolStripMenuItem.Text = "Tabelle neu laden";
            this.tabelleNeuLadenToolStripMenuItem.Click += new System.EventHandler(this.cmTabelleNeuLaden);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(297, 6);
            // 
            // SuchenToolStripMenuItem
            // 
            this.SuchenToolStripMenuItem.Image = global::syneVo.Properties.Resources.Suchen16x16;
            this.SuchenToolStripMenuItem.Name = "SuchenToolStripMenuItem";
            this.SuchenToolStripMenuItem.ShortcutKeyDisplayString = "Strg+F";
            this.SuchenToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.SuchenToolStripMenuItem.Text = "Suchen";
            this.SuchenToolStripMenuItem.Click += new System.EventHandler(this.cmSuchen_Click);
            // 
            // FindeVorherigesToolStripMenuItem
            // 
            this.FindeVorherigesToolStripMenuItem.Image = global::syneVo.Properties.Resources.Finde_vorheriges_32x32;
            this.FindeVorherigesToolStripMenuItem.Name = "FindeVorherigesToolStripMenuItem";
            this.FindeVorherigesToolStripMenuItem.ShortcutKeyDisplayString = "Strg+F3";
            this.FindeVorherigesToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.FindeVorherigesToolStripMenuItem.Text = "Finde vorheriges...";
            this.FindeVorherigesToolStripMenuItem.Click += new System.EventHandler(this.FindeVorherigesToolStripMenuItem_Click);
            // 
            // FindeNaechstesToolStripMenuItem
            // 
            this.FindeNaechstesToolStripMenuItem.Image = global::syneVo.Properties.Resources.Finde_nächstes_32x32;
            this.FindeNaechstesToolStripMenuItem.Name = "FindeNaechstesToolStripMenuItem";
            this.FindeNaechstesToolStripMenuItem.ShortcutKeyDisplayString = "F3";
            this.FindeNaechstesToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.FindeNaechstesToolStripMenuItem.Text = "Finde nächstes...";
            this.FindeNaechstesToolStripMenuItem.Click += new System.EventHandler(this.FindeNaechstesToolStripMenuItem_Click);
            // 
            // FilterntoolStripMenuItem
            // 
            this.FilterntoolStripMenuItem.Image = global::syneVo.Properties.Resources.Filter16x161;
            this.FilterntoolStripMenuItem.Name = "FilterntoolStripMenuItem";
            this.FilterntoolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.FilterntoolStripMenuItem.Text = "Filtern...";
            this.FilterntoolStripMenuItem.Click += new System.EventHandler(this.cmFiltern_Click);
            // 
            // SchnellFilterToolStripMenuItem
            // 
            this.SchnellFilterToolStripMenuItem.Image = global::syneVo.Properties.Resources.FilterAuswahl16x16;
            this.SchnellFilterToolStripMenuItem.Name = "SchnellFilterToolStripMenuItem";
            this.SchnellFilterToolStripMenuItem.ShortcutKeyDisplayString = "Strg+Q";
            this.SchnellFilterToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.SchnellFilterToolStripMenuItem.Tag = "false";
            this.SchnellFilterToolStripMenuItem.Text = "Filter entsprechend Auswahl";
            this.SchnellFilterToolStripMenuItem.Click += new System.EventHandler(this.bnFilterAuswahl_Click);
            // 
            // NegativSchnellFilterToolStripMenuItem
            // 
            this.NegativSchnellFilterToolStripMenuItem.Image = global::syneVo.Properties.Resources.FilterAuswahl_negativ16x16;
            this.NegativSchnellFilterToolStripMenuItem.Name = "NegativSchnellFilterToolStripMenuItem";
            this.NegativSchnellFilterToolStripMenuItem.ShortcutKeyDisplayString = "Strg+Umschalt+Q";
            this.NegativSchnellFilterToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.NegativSchnellFilterToolStripMenuItem.Tag = "true";
            this.NegativSchnellFilterToolStripMenuItem.Text = "Filter ungleich Auswahl";
            this.NegativSchnellFilterToolStripMenuItem.Click += new System.EventHandler(this.bnFilterAuswahl_Click);
            // 
            // SonderfunktionentoolStripMenuItem
            // 
            this.SonderfunktionentoolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("SonderfunktionentoolStripMenuItem.Image")));
            this.SonderfunktionentoolStripMenuItem.Name = "SonderfunktionentoolStripMenuItem";
            this.SonderfunktionentoolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.SonderfunktionentoolStripMenuItem.Text = "Sonderfunktionen";
            this.SonderfunktionentoolStripMenuItem.Visible = false;
            this.SonderfunktionentoolStripMenuItem.Click += new System.EventHandler(this.SonderfunktionentoolStripMenuItem_Click);
            // 
            // geheZuDatensatzToolStripMenuItem
            // 
            this.geheZuDatensatzToolStripMenuItem.Image = global::syneVo.Properties.Resources.BuchAuf16x16;
            this.geheZuDatensatzToolStripMenuItem.Name = "geheZuDatensatzToolStripMenuItem";
            this.geheZuDatensatzToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.geheZuDatensatzToolStripMenuItem.Text = "Gehe zu..";
            this.geheZuDatensatzToolStripMenuItem.Click += new System.EventHandler(this.geheZuDatensatzToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(297, 6);
            // 
            // spaltenbreiteOptimierenToolStripMenuItem
            // 
            this.spaltenbreiteOptimierenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.alleToolStripMenuItem,
            this.nurSichtbareZeilenToolStripMenuItem});
            this.spaltenbreiteOptimierenToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("spaltenbreiteOptimierenToolStripMenuItem.Image")));
            this.spaltenbreiteOptimierenToolStripMenuItem.Name = "spaltenbreiteOptimierenToolStripMenuItem";
            this.spaltenbreiteOptimierenToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.spaltenbreiteOptimierenToolStripMenuItem.Text = "Spaltenbreiten optimieren";
            // 
            // alleToolStripMenuItem
            // 
            this.alleToolStripMenuItem.Name = "alleToolStripMenuItem";
            this.alleToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.alleToolStripMenuItem.Text = "Alle";
            this.alleToolStripMenuItem.Click += new System.EventHandler(this.spaltenbreiteAlleOptimierenToolStripMenuItem_Click);
            // 
            // nurSichtbareZeilenToolStripMenuItem
            // 
            this.nurSichtbareZeilenToolStripMenuItem.Name = "nurSichtbareZeilenToolStripMenuItem";
            this.nurSichtbareZeilenToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.nurSichtbareZeilenToolStripMenuItem.Text = "Nur sichtbare Zeilen";
            this.nurSichtbareZeilenToolStripMenuItem.Click += new System.EventHandler(this.spaltenbreiteSichtbareOptimierenToolStripMenuItem_Click);
            // 
            // spaltenanordnungenToolStripMenuItem
            // 
            this.spaltenanordnungenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.verwaltenToolStripMenuItem,
            this.toolStripSeparatorSpalten});
            this.spaltenanordnungenToolStripMenuItem.Name = "spaltenanordnungenToolStripMenuItem";
            this.spaltenanordnungenToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.spaltenanordnungenToolStripMenuItem.Text = "Spaltenanordnungen";
            // 
            // verwaltenToolStripMenuItem
            // 
            this.verwaltenToolStripMenuItem.Name = "verwaltenToolStripMenuItem";
            this.verwaltenToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.verwaltenToolStripMenuItem.Text = "...verwalten";
            this.verwaltenToolStripMenuItem.Click += new System.EventHandler(this.verwaltenToolStripMenuItem_Click);
            // 
            // toolStripSeparatorSpalten
            // 
            this.toolStripSeparatorSpalten.Name = "toolStripSeparatorSpalten";
            this.toolStripSeparatorSpalten.Size = new System.Drawing.Size(131, 6);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(297, 6);
            // 
            // persönlicheEinstellungenToolStripMenuItem
            // 
            this.persönlicheEinstellungenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmPersEinSpeichern,
            this.cmPersEinLoeschen});
            this.persönlicheEinstellungenToolStripMenuItem.Name = "persönlicheEinstellungenToolStripMenuItem";
            this.persönlicheEinstellungenToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.persönlicheEinstellungenToolStripMenuItem.Text = "persönliche Einstellungen";
            // 
            // cmPersEinSpeichern
            // 
            this.cmPersEinSpeichern.Image = global::syneVo.Properties.Resources.Speichern16x16;
            this.cmPersEinSpeichern.Name = "cmPersEinSpeichern";
            this.cmPersEinSpeichern.ShortcutKeyDisplayString = "Strg+S";
            this.cmPersEinSpeichern.Size = new System.Drawing.Size(167, 22);
            this.cmPersEinSpeichern.Text = "speichern";
            this.cmPersEinSpeichern.Click += new System.EventHandler(this.cmPersEinSpeichern_Click);
            // 
            // cmPersEinLoeschen
            // 
            this.cmPersEinLoeschen.Image = global::syneVo.Properties.Resources.Loeschen16x16;
            this.cmPersEinLoeschen.Name = "cmPersEinLoeschen";
            this.cmPersEinLoeschen.ShortcutKeyDisplayString = "Strg+L";
            this.cmPersEinLoeschen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.L | System.Windows.Forms.Keys.Control)));
            this.cmPersEinLoeschen.Size = new System.Drawing.Size(167, 22);
            this.cmPersEinLoeschen.Text = "löschen";
            this.cmPersEinLoeschen.Click += new System.EventHandler(this.cmPersEinLoeschen_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusMobil,
            this.StatusEditModus,
            this.StatusFilter,
            this.StatusBasisVersion,
            this.Fachschale,
            this.StatusZeilenAnzahl,
            this.StatusZeilenSelektiert,
            this.StatusSumme,
            this.StatusMvAktuell,
            this.StatusTabellenCache});
            this.statusStrip1.Location = new System.Drawing.Point(0, 0);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.ShowItemToolTips = true;
            this.statusStrip1.Size = new System.Drawing.Size(1373, 25);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // StatusMobil
            // 
            this.StatusMobil.BackColor = System.Drawing.Color.GhostWhite;
            this.StatusMobil.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.StatusMobil.Font = new System.Drawing.Font("Segoe UI", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))));
            this.StatusMobil.ForeColor = System.Drawing.Color.Blue;
            this.StatusMobil.Image = ((System.Drawing.Image)(resources.GetObject("StatusMobil.Image")));
            this.StatusMobil.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.StatusMobil.Name = "StatusMobil";
            this.StatusMobil.Size = new System.Drawing.Size(95, 20);
            this.StatusMobil.Text = "mobile UDV";
            this.StatusMobil.Visible = false;
            // 
            // StatusEditModus
            // 
            this.StatusEditModus.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.StatusEditModus.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.StatusEditModus.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StatusEditModus.Image = ((System.Drawing.Image)(resources.GetObject("StatusEditModus.Image")));
            this.StatusEditModus.Name = "StatusEditModus";
            this.StatusEditModus.Size = new System.Drawing.Size(85, 20);
            this.StatusEditModus.Text = "EditModus";
            this.StatusEditModus.Click += new System.EventHandler(this.StatusLabel1EditModus_Click);
            this.StatusEditModus.MouseLeave += new System.EventHandler(this.StatusStripItems_MouseLeave);
            this.StatusEditModus.MouseHover += new System.EventHandler(this.StatusStripItems_MouseHover);
            // 
            // StatusFilter
            // 
            this.StatusFilter.AutoToolTip = true;
            this.StatusFilter.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.StatusFilter.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.StatusFilter.Image = ((System.Drawing.Image)(resources.GetObject("StatusFilter.Image")));
            this.StatusFilter.Name = "StatusFilter";
            this.StatusFilter.Size = new System.Drawing.Size(85, 20);
            this.StatusFilter.Text = "StatusFilter";
            this.StatusFilter.Click += new System.EventHandler(this.StatusFilter_Click);
            this.StatusFilter.MouseLeave += new System.EventHandler(this.StatusStripItems_MouseLeave);
            this.StatusFilter.MouseHover += new System.EventHandler(this.StatusStripItems_MouseHover);
            // 
            // StatusBasisVersion
            // 
            this.StatusBasisVersion.BackColor = System.Drawing.Color.WhiteSmoke;
            this.StatusBasisVersion.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.StatusBasisVersion.Name = "StatusBasisVersion";
            this.StatusBasisVersion.Size = new System.Drawing.Size(75, 20);
            this.StatusBasisVersion.Text = "Basisversion";
            this.StatusBasisVersion.Visible = false;
            this.StatusBasisVersion.Click += new System.EventHandler(this.StatusBasisVersion_Click);
            // 
            // Fachschale
            // 
            this.Fachschale.BackColor = System.Drawing.Color.White;
            this.Fachschale.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.Fachschale.Image = ((System.Drawing.Image)(resources.GetObject("Fachschale.Image")));
            this.Fachschale.Name = "Fachschale";
            this.Fachschale.Size = new System.Drawing.Size(85, 20);
            this.Fachschale.Text = "Fachschale";
            // 
            // StatusZeilenAnzahl
            // 
            this.StatusZeilenAnzahl.BackColor = System.Drawing.Color.White;
            this.StatusZeilenAnzahl.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.StatusZeilenAnzahl.Image = ((System.Drawing.Image)(resources.GetObject("StatusZeilenAnzahl.Image")));
            this.StatusZeilenAnzahl.Name = "StatusZeilenAnzahl";
            this.StatusZeilenAnzahl.Size = new System.Drawing.Size(20, 20);
            // 
            // StatusZeilenSelektiert
            // 
            this.StatusZeilenSelektiert.BackColor = System.Drawing.Color.White;
            this.StatusZeilenSelektiert.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.StatusZeilenSelektiert.Image = ((System.Drawing.Image)(resources.GetObject("StatusZeilenSelektiert.Image")));
            this.StatusZeilenSelektiert.Name = "StatusZeilenSelektiert";
            this.StatusZeilenSelektiert.Size = new System.Drawing.Size(20, 20);
            // 
            // StatusSumme
            // 
            this.StatusSumme.BackColor = System.Drawing.Color.Blue;
            this.StatusSumme.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.StatusSumme.ForeColor = System.Drawing.Color.White;
            this.StatusSumme.Image = ((System.Drawing.Image)(resources.GetObject("StatusSumme.Image")));
            this.StatusSumme.Name = "StatusSumme";
            this.StatusSumme.Size = new System.Drawing.Size(20, 20);
            this.StatusSumme.MouseLeave += new System.EventHandler(this.StatusStripItems_MouseLeave);
            this.StatusSumme.MouseHover += new System.EventHandler(this.StatusStripItems_MouseHover);
            // 
            // StatusMvAktuell
            // 
            this.StatusMvAktuell.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.StatusMvAktuell.Name = "StatusMvAktuell";
            this.StatusMvAktuell.Size = new System.Drawing.Size(109, 20);
            this.StatusMvAktuell.Text = "Status Datenquelle";
            this.StatusMvAktuell.Visible = false;
            this.StatusMvAktuell.MouseLeave += new System.EventHandler(this.StatusStripItems_MouseLeave);
            this.StatusMvAktuell.MouseHover += new System.EventHandler(this.StatusStripItems_MouseHover);
            this.StatusMvAktuell.MouseUp += new System.Windows.Forms.MouseEventHandler(this.StatusMvAktuell_MouseUp);
            // 
            // StatusTabellenCache
            // 
            this.StatusTabellenCache.Name = "StatusTabellenCache";
            this.StatusTabellenCache.Size = new System.Drawing.Size(88, 20);
            this.StatusTabellenCache.Text = "Tabellen-Cache";
            this.StatusTabellenCache.Visible = false;
            this.StatusTabellenCache.BackColorChanged += new System.EventHandler(this.StatusTabellenCache_BackColorChanged);
            this.StatusTabellenCache.MouseLeave += new System.EventHandler(this.StatusStripItems_MouseLeave);
            this.StatusTabellenCache.MouseHover += new System.EventHandler(this.StatusStripItems_MouseHover);
            this.StatusTabellenCache.MouseUp += new System.Windows.Forms.MouseEventHandler(this.StatusTabellenCache_MouseUp);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // toolStripContainer2
            // 
            // 
            // toolStripContainer2.BottomToolStripPanel
            // 
            this.toolStripContainer2.BottomToolStripPanel.Controls.Add(this.statusStrip1);
            // 
            // toolStripContainer2.ContentPanel
            // 
            this.toolStripContainer2.ContentPanel.AutoScroll = true;
            this.toolStripContainer2.ContentPanel.Controls.Add(this.toolStripContainer1);
            this.toolStripContainer2.ContentPanel.Size = new System.Drawing.Size(1373, 785);
            this.toolStripContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer2.LeftToolStripPanelVisible = false;
            this.toolStripContainer2.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer2.Name = "toolStripContainer2";
            this.toolStripContainer2.RightToolStripPanelVisible = false;
            this.toolStripContainer2.Size = new System.Drawing.Size(1373, 810);
            this.toolStripContainer2.TabIndex = 1;
            this.toolStripContainer2.Text = "toolStripContainer2";
            // 
            // toolStripContainer2.TopToolStripPanel
            // 
            this.toolStripContainer2.TopToolStripPanelVisible = false;
            // 
            // imageListTextEditor
            // 
            this.imageListTextEditor.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTextEditor.ImageStream")));
            this.imageListTextEditor.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTextEditor.Images.SetKeyName(0, "Lupe16x16.ico");
            this.imageListTextEditor.Images.SetKeyName(1, "Auswahl16x16.ico");
            // 
            // timer1
            // 
            this.timer1.Interval = 600;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timerUdvMobil
            // 
            this.timerUdvMobil.Interval = 1000;
            this.timerUdvMobil.Tick += new System.EventHandler(this.timerUdvMobil_Tick);
            // 
            // contextMenuStatusMaterialisierteSichten
            // 
            this.contextMenuStatusMaterialisierteSichten.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._materialisierteSichtenAktualisieren});
            this.contextMenuStatusMaterialisierteSichten.Name = "contextMenuStatusMaterialisierteSichten";
            this.contextMenuStatusMaterialisierteSichten.Size = new System.Drawing.Size(260, 26);
            // 
            // _materialisierteSichtenAktualisieren
            // 
            this._materialisierteSichtenAktualisieren.Name = "_materialisierteSichtenAktualisieren";
            this._materialisierteSichtenAktualisieren.Size = new System.Drawing.Size(259, 22);
            this._materialisierteSichtenAktualisieren.Text = "Materialisierte Sichten aktualisieren";
            this._materialisierteSichtenAktualisieren.Click += new System.EventHandler(this.MaterialisierteSichtenAktualisieren_Click);
            // 
            // contextMenuSpaltenueberschrift
            // 
            this.contextMenuSpaltenueberschrift.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemHorizontalDarstellen,
            this.contextMenuItemVertikalDarstellen});
            this.contextMenuSpaltenueberschrift.Name = "contextMenuSpaltenueberschrift";
            this.contextMenuSpaltenueberschrift.Size = new System.Drawing.Size(243, 48);
            // 
            // contextMenuItemHorizontalDarstellen
            // 
            this.contextMenuItemHorizontalDarstellen.Name = "contextMenuItemHorizontalDarstellen";
            this.contextMenuItemHorizontalDarstellen.Size = new System.Drawing.Size(242, 22);
            this.contextMenuItemHorizontalDarstellen.Text = "Überschrift horizontal darstellen";
            this.contextMenuItemHorizontalDarstellen.Click += new System.EventHandler(this.contextMenuItemHorizontalDarstellen_Click);
            // 
            // contextMenuItemVertikalDarstellen
            // 
            this.contextMenuItemVertikalDarstellen.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.linksAusgerichtetToolStripMenuItem,
            this.zentriertToolStripMenuItem,
            this.rechtsAusgerichtetToolStripMenuItem});
            this.contextMenuItemVertikalDarstellen.Name = "contextMenuItemVertikalDarstellen";
            this.contextMenuItemVertikalDarstellen.Size = new System.Drawing.Size(242, 22);
            this.contextMenuItemVertikalDarstellen.Text = "Überschrift vertikal darstellen";
            // 
            // linksAusgerichtetToolStripMenuItem
            // 
            this.linksAusgerichtetToolStripMenuItem.Name = "linksAusgerichtetToolStripMenuItem";
            this.linksAusgerichtetToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.linksAusgerichtetToolStripMenuItem.Text = "Links ausgerichtet";
            this.linksAusgerichtetToolStripMenuItem.Click += new System.EventHandler(this.contextMenuItemVertikalLinksDarstellen_Click);
            // 
            // zentriertToolStripMenuItem
            // 
            this.zentriertToolStripMenuItem.Name = "zentriertToolStripMenuItem";
            this.zentriertToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.zentriertToolStripMenuItem.Text = "Zentriert";
            this.zentriertToolStripMenuItem.Click += new System.EventHandler(this.contextMenuItemVertikalMittigDarstellen_Click);
            // 
            // rechtsAusgerichtetToolStripMenuItem
            // 
            this.rechtsAusgerichtetToolStripMenuItem.Name = "rechtsAusgerichtetToolStripMenuItem";
            this.rechtsAusgerichtetToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.rechtsAusgerichtetToolStripMenuItem.Text = "Rechts ausgerichtet";
            this.rechtsAusgerichtetToolStripMenuItem.Click += new System.EventHandler(this.contextMenuItemVertikalRechtsDarstellen_Click);
            // 
            // contextMenuTabellenCache
            // 
            this.contextMenuTabellenCache.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tabellenCacheTabelleNeuLaden,
            this.toolStripSeparator1,
            this._tabellenCacheTabelleCachen,
            this._tabellenCacheTabelleNichtCachen});
            this.contextMenuTabellenCache.Name = "contextMenuTabellenCache";
            this.contextMenuTabellenCache.Size = new System.Drawing.Size(243, 76);
            this.contextMenuTabellenCache.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuTabellenCache_Opening);
            // 
            // _tabellenCacheTabelleNeuLaden
            // 
            this._tabellenCacheTabelleNeuLaden.Name = "_tabellenCacheTabelleNeuLaden";
            this._tabellenCacheTabelleNeuLaden.Size = new System.Drawing.Size(242, 22);
            this._tabellenCacheTabelleNeuLaden.Text = "Tabelle neu laden";
            this._tabellenCacheTabelleNeuLaden.Click += new System.EventHandler(this.TabellenCacheTabelleAktualisieren_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(239, 6);
            // 
            // _tabellenCacheTabelleCachen
            // 
            this._tabellenCacheTabelleCachen.Name = "_tabellenCacheTabelleCachen";
            this._tabellenCacheTabelleCachen.Size = new System.Drawing.Size(242, 22);
            this._tabellenCacheTabelleCachen.Text = "Tabelle zwischenspeichern";
            this._tabellenCacheTabelleCachen.Click += new System.EventHandler(this.TabellenCacheTabelleCachen_Click);
            // 
            // _tabellenCacheTabelleNichtCachen
            // 
            this._tabellenCacheTabelleNichtCachen.Name = "_tabellenCacheTabelleNichtCachen";
            this._tabellenCacheTabelleNichtCachen.Size = new System.Drawing.Size(242, 22);
            this._tabellenCacheTabelleNichtCachen.Text = "Tabelle nicht zwischenspeichern";
            this._tabellenCacheTabelleNichtCachen.Click += new System.EventHandler(this.TabellenCacheTabelleNichtCachen_Click);
            // 
            // FormHaupt
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1373, 810);
            this.Controls.Add(this.toolStripContainer2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(700, 600);
            this.Name = "FormHaupt";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormHaupt_FormClosing);
            this.Load += new System.EventHandler(this.FormHaupt_Load);
            this.SizeChanged += new System.EventHandler(this.FormHaupt_SizeChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormHaupt_KeyDown);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1.Panel1)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1.Panel2)).EndInit();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer6.Panel1.ResumeLayout(false);
            this.splitContainer6.Panel1.PerformLayout();
            this.splitContainer6.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer6)).EndInit();
            this.splitContainer6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerBaumtabellen.Panel1)).EndInit();
            this.splitContainerBaumtabellen.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerBaumtabellen.Panel2)).EndInit();
            this.splitContainerBaumtabellen.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerBaumtabellen)).EndInit();
            this.splitContainerBaumtabellen.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sleSucheInTabellenbaum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sleSucheInTabellenbaumView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerFavoriten.Panel1)).EndInit();
            this.splitContainerFavoriten.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerFavoriten.Panel2)).EndInit();
            this.splitContainerFavoriten.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerFavoriten)).EndInit();
            this.splitContainerFavoriten.ResumeLayout(false);
            this.contextMenuStripFavoriten.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2.Panel1)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2.Panel2)).EndInit();
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer7.Panel1.ResumeLayout(false);
            this.splitContainer7.Panel1.PerformLayout();
            this.splitContainer7.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer7)).EndInit();
            this.splitContainer7.ResumeLayout(false);
            this.toolStripDataGrid.ResumeLayout(false);
            this.toolStripDataGrid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3.Panel1)).EndInit();
            this.splitContainer3.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3.Panel2)).EndInit();
            this.splitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            this.splitContainer4.Panel1.ResumeLayout(false);
            this.splitContainer4.Panel1.PerformLayout();
            this.splitContainer4.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).EndInit();
            this.splitContainer4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEigenschaftsfensterSuche.Properties)).EndInit();
            this.splitContainer5.Panel1.ResumeLayout(false);
            this.splitContainer5.Panel1.PerformLayout();
            this.splitContainer5.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer5)).EndInit();
            this.splitContainer5.ResumeLayout(false);
            this.PanelOben.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbLogos)).EndInit();
            this.PanelUnten.ResumeLayout(false);
            this.PanelUnten.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuDataGrid.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.toolStripContainer2.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer2.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer2.ContentPanel.ResumeLayout(false);
            this.toolStripContainer2.ResumeLayout(false);
            this.toolStripContainer2.PerformLayout();
            this.contextMenuStatusMaterialisierteSichten.ResumeLayout(false);
            this.contextMenuSpaltenueberschrift.ResumeLayout(false);
            this.contextMenuTabellenCache.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

    }
}
