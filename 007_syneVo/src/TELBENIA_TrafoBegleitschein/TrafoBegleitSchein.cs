/*
 * Builds a printable A4 transformer accompanying card as a DevExpress report. The constructor lays
 * out the fixed labels, binds the data labels to named columns of the supplied DataSet, and makes
 * that DataSet the report's data source. The three destination values (station number, street and
 * station name) are not bound; they are plain label text set through the Nach properties. After
 * the card is printed, a separately rendered back-side report has its pages appended to this
 * report.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using DevExpress.XtraReports.UI;

namespace TELBENIA_TrafoBegleitschein
{
    public class TrafoBegleitSchein : XtraReport
    {
        /// <summary>
        /// Backing copies of the three Nach properties; SetzeDataBindings writes them into their
        /// labels as static text.
        /// </summary>
        private string _nachStationNr;

        private string _nachStationStrasse;

        private string _nachStationName;

        private readonly DataSet _dataSet;

        private IContainer components;

        private DetailBand Detail;

        private TopMarginBand TopMargin;

        private BottomMarginBand BottomMargin;

        private XRLabel lblNetzbau;

        private XRPictureBox pbLogoLorbevel;

        private XRLabel lblBegleitkarteHeader;

        private XRLabel lblAbfallschluessel;

        private XRPanel pnlBetriebsdaten;

        private XRLabel lblBetriebsdaten;

        private XRLabel lblPcbGehalt;

        private XRLabel lblLorbevelNr;

        private XRLabel lblFabrikNr;

        private XRLabel lblFabrikat;

        private XRLabel lblPcbGehaltDaten;

        private XRLabel lblLorbevelNrDaten;

        private XRLabel lblFabrikNrDaten;

        private XRLabel lblFabrikatDaten;

        private XRLabel lblLeistung;

        private XRLabel lblTyp;

        private XRLabel lblGesamtgewicht;

        private XRLabel lblOelgewicht;

        private XRLabel lblBaujahr;

        private XRLabel lblGesamtgewichtDaten;

        private XRLabel lblOelgewichtDaten;

        private XRLabel lblBaujahrDaten;

        private XRLabel lblLeistungDaten;

        private XRLabel lblLeistungSuffix;

        private XRLabel lblTypDaten;

        private XRLabel lblOelgewichtSuffix;

        private XRLabel lblVonStrasse;

        private XRLabel lblNachStation;

        private XRLabel lblNachStrasse;

        private XRLabel lblVonStation;

        private XRLabel lblNachStationDaten;

        private XRLabel lblNachStrasseDaten;

        private XRLabel lblVonStationDaten;

        private XRLabel lblVonStrasseDaten;

        private XRLabel lblVonStrasseHausnrDaten;

        private XRLabel lblFahrzeug;

        private XRLabel lblZaehler;

        private XRPanel pnlNbbLinks;

        private XRPanel pnlNbbRechts;

        private XRLabel lblUnterschriftLinks;

        private XRLabel lblDatumLinks;

        private XRLabel lblNbbLinks;

        private XRLabel lblNbbRechts;

        private XRLabel lblDatumRechts;

        private XRLabel lblUnterschriftRechts;

        private XRLine lnUnterschriftLinks;

        private XRLine lnUnterschriftRechts;

        private XRLine lnDatumRechts;

        private XRPageInfo piDatumAktuell;

        private XRLabel lblBegleitkarteFooter;

        private XRLabel lblPcbGehaltDatenSuffix;

        private XRLabel lblGesamtgewichtSuffix;

        private XRLabel lblZaehlerDaten;

        private XRLabel lblStationsNrNach;

        private XRLabel lblStationsNrVon;

        private XRLabel lblNachStationsNrDaten;

        private XRLabel lblVonStationsNrDaten;

        /// <summary>
        /// The getter reads the label's text, not the field, so it returns what the card will show.
        /// The setter updates both the label and the field. NachStationStrasse and NachStationName
        /// below follow the same pattern.
        /// </summary>
        public string NachStationNr
        {
            get
            {
                return lblNachStationsNrDaten.Text;
            }
            set
            {
                lblNachStationsNrDaten.Text = value;
                _nachStationNr = value;
            }
        }

        public string NachStationStrasse
        {
            get
            {
                return lblNachStrasseDaten.Text;
            }
            set
            {
                lblNachStrasseDaten.Text = value;
                _nachStationStrasse = value;
            }
        }

        public string NachStationName
        {
            get
            {
                return lblNachStationDaten.Text;
            }
            set
            {
                lblNachStationDaten.Text = value;
                _nachStationName = value;
            }
        }

        /// <summary>
        /// The order matters. InitializeComponent must run first because it creates the labels that
        /// SetzeDataBindings attaches to, and _dataSet must be assigned before binding because
        /// every binding refers to it.
        /// </summary>
        public TrafoBegleitSchein(DataSet dataSet)
        {
            InitializeComponent();
            _dataSet = dataSet;
            base.DataSource = _dataSet;
            SetzeDataBindings();
        }

        /// <summary>
        /// Each binding maps a label's Text to one column name of _dataSet, so lblFabrikatDaten
        /// shows the "fabrikat" value of the row being printed. The last three lines copy the _nach
        /// fields as static text instead of binding them, so the labels hold whatever those fields
        /// contain at the moment of the call.
        /// </summary>
        private void SetzeDataBindings()
        {
            lblFabrikatDaten.DataBindings.Add("Text", _dataSet, "fabrikat");
            lblFabrikNrDaten.DataBindings.Add("Text", _dataSet, "fabriknr");
            lblLorbevelNrDaten.DataBindings.Add("Text", _dataSet, "swpnummer");
            lblPcbGehaltDaten.DataBindings.Add("Text", _dataSet, "pcbgehalt");
            lblLeistungDaten.DataBindings.Add("Text", _dataSet, "leistung");
            lblBaujahrDaten.DataBindings.Add("Text", _dataSet, "baujahr");
            lblOelgewichtDaten.DataBindings.Add("Text", _dataSet, "oelgewicht");
            lblGesamtgewichtDaten.DataBindings.Add("Text", _dataSet, "gesamtgewicht");
            lblTypDaten.DataBindings.Add("Text", _dataSet, "typ");
            lblZaehlerDaten.DataBindings.Add("Text", _dataSet, "zaehler");
            lblVonStrasseDaten.DataBindings.Add("Text", _dataSet, "vonstrasse");
            lblVonStrasseHausnrDaten.DataBindings.Add("Text", _dataSet, "vonstrassehausnummer");
            lblVonStationDaten.DataBindings.Add("Text", _dataSet, "station");
            lblVonStationsNrDaten.DataBindings.Add("Text", _dataSet, "stationsnrvon");
            lblNachStrasseDaten.Text = _nachStationStrasse;
            lblNachStationDaten.Text = _nachStationName;
            lblNachStationsNrDaten.Text = _nachStationNr;
        }

        /// <summary>
        /// CreateDocument generates the back side's pages, and AddRange then appends them after
        /// this report's own pages, so the back always follows the front.
        /// </summary>
        private void TrafoBegleitSchein_AfterPrint(object sender, EventArgs e)
        {
            Rueckseite_TrafoBegleitschein rueckseite = new Rueckseite_TrafoBegleitschein();
            rueckseite.CreateDocument();
            this.Pages.AddRange(rueckseite.Pages);
        }

        /// <summary>
        /// Releases the designer component container when disposing, then lets the base report
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every coordinate is in tenths of a millimetre, set by ReportUnit TenthsOfAMillimeter,
        /// with Dpi 254 because an inch is 25.4 mm. The page is 2101 x 2969 with a 254 margin on
        /// each side, which leaves 1593 wide. The full-width blocks start at x≈25 with width 1543
        /// and end at 1568, inside that width. piDatumAktuell prints the current date as
        /// dd.MM.yyyy. The AfterPrint handler is wired at the end of setup.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrafoBegleitSchein));
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            lblNachStationsNrDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblVonStationsNrDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblStationsNrNach = new DevExpress.XtraReports.UI.XRLabel();
            lblStationsNrVon = new DevExpress.XtraReports.UI.XRLabel();
            lblZaehlerDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblBegleitkarteFooter = new DevExpress.XtraReports.UI.XRLabel();
            pnlNbbLinks = new DevExpress.XtraReports.UI.XRPanel();
            lnUnterschriftLinks = new DevExpress.XtraReports.UI.XRLine();
            lblUnterschriftLinks = new DevExpress.XtraReports.UI.XRLabel();
            lblDatumLinks = new DevExpress.XtraReports.UI.XRLabel();
            lblNbbLinks = new DevExpress.XtraReports.UI.XRLabel();
            piDatumAktuell = new DevExpress.XtraReports.UI.XRPageInfo();
            lblFahrzeug = new DevExpress.XtraReports.UI.XRLabel();
            lblZaehler = new DevExpress.XtraReports.UI.XRLabel();
            lblVonStrasseHausnrDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblNachStationDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblNachStrasseDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblVonStationDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblVonStrasseDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblNachStation = new DevExpress.XtraReports.UI.XRLabel();
            lblNachStrasse = new DevExpress.XtraReports.UI.XRLabel();
            lblVonStation = new DevExpress.XtraReports.UI.XRLabel();
            lblVonStrasse = new DevExpress.XtraReports.UI.XRLabel();
            pnlBetriebsdaten = new DevExpress.XtraReports.UI.XRPanel();
            lblPcbGehaltDatenSuffix = new DevExpress.XtraReports.UI.XRLabel();
            lblGesamtgewichtSuffix = new DevExpress.XtraReports.UI.XRLabel();
            lblOelgewichtSuffix = new DevExpress.XtraReports.UI.XRLabel();
            lblLeistungSuffix = new DevExpress.XtraReports.UI.XRLabel();
            lblTypDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblGesamtgewichtDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblOelgewichtDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblBaujahrDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblLeistungDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblTyp = new DevExpress.XtraReports.UI.XRLabel();
            lblGesamtgewicht = new DevExpress.XtraReports.UI.XRLabel();
            lblOelgewicht = new DevExpress.XtraReports.UI.XRLabel();
            lblBaujahr = new DevExpress.XtraReports.UI.XRLabel();
            lblLeistung = new DevExpress.XtraReports.UI.XRLabel();
            lblPcbGehaltDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblLorbevelNrDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblFabrikNrDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblFabrikatDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblPcbGehalt = new DevExpress.XtraReports.UI.XRLabel();
            lblLorbevelNr = new DevExpress.XtraReports.UI.XRLabel();
            lblFabrikNr = new DevExpress.XtraReports.UI.XRLabel();
            lblFabrikat = new DevExpress.XtraReports.UI.XRLabel();
            lblBetriebsdaten = new DevExpress.XtraReports.UI.XRLabel();
            lblAbfallschluessel = new DevExpress.XtraReports.UI.XRLabel();
            lblBegleitkarteHeader = new DevExpress.XtraReports.UI.XRLabel();
            pbLogoLorbevel = new DevExpress.XtraReports.UI.XRPictureBox();
            lblNetzbau = new DevExpress.XtraReports.UI.XRLabel();
            pnlNbbRechts = new DevExpress.XtraReports.UI.XRPanel();
            lnDatumRechts = new DevExpress.XtraReports.UI.XRLine();
            lblNbbRechts = new DevExpress.XtraReports.UI.XRLabel();
            lblDatumRechts = new DevExpress.XtraReports.UI.XRLabel();
            lblUnterschriftRechts = new DevExpress.XtraReports.UI.XRLabel();
            lnUnterschriftRechts = new DevExpress.XtraReports.UI.XRLine();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[]
            {

            lblNachStationsNrDaten,
            lblVonStationsNrDaten,
            lblStationsNrNach,
            lblStationsNrVon,
            lblZaehlerDaten,
            lblBegleitkarteFooter,
            pnlNbbLinks,
            lblFahrzeug,
            lblZaehler,
            lblVonStrasseHausnrDaten,
            lblNachStationDaten,
            lblNachStrasseDaten,
            lblVonStationDaten,
            lblVonStrasseDaten,
            lblNachStation,
            lblNachStrasse,
            lblVonStation,
            lblVonStrasse,
            pnlBetriebsdaten,
            lblAbfallschluessel,
            lblBegleitkarteHeader,
            pbLogoLorbevel,
            lblNetzbau,
            pnlNbbRechts
            });
            Detail.Dpi = 254f;
            Detail.Font = new System.Drawing.Font("Tahoma", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Detail.HeightF = 2461f;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254f);
            Detail.StylePriority.UseFont = false;
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            lblNachStationsNrDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblNachStationsNrDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblNachStationsNrDaten.CanGrow = false;
            lblNachStationsNrDaten.Dpi = 254f;
            lblNachStationsNrDaten.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblNachStationsNrDaten.LocationFloat = new DevExpress.Utils.PointFloat(1060.479f, 1145f);
            lblNachStationsNrDaten.Name = "lblNachStationsNrDaten";
            lblNachStationsNrDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblNachStationsNrDaten.SizeF = new System.Drawing.SizeF(100f, 44.99994f);
            lblNachStationsNrDaten.StylePriority.UseBorderColor = false;
            lblNachStationsNrDaten.StylePriority.UseBorders = false;
            lblNachStationsNrDaten.StylePriority.UseFont = false;
            lblNachStationsNrDaten.StylePriority.UseTextAlignment = false;
            lblNachStationsNrDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            lblVonStationsNrDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblVonStationsNrDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblVonStationsNrDaten.CanGrow = false;
            lblVonStationsNrDaten.Dpi = 254f;
            lblVonStationsNrDaten.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblVonStationsNrDaten.LocationFloat = new DevExpress.Utils.PointFloat(1060.479f, 985.0001f);
            lblVonStationsNrDaten.Name = "lblVonStationsNrDaten";
            lblVonStationsNrDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblVonStationsNrDaten.SizeF = new System.Drawing.SizeF(100f, 44.99994f);
            lblVonStationsNrDaten.StylePriority.UseBorderColor = false;
            lblVonStationsNrDaten.StylePriority.UseBorders = false;
            lblVonStationsNrDaten.StylePriority.UseFont = false;
            lblVonStationsNrDaten.StylePriority.UseTextAlignment = false;
            lblVonStationsNrDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            lblStationsNrNach.BackColor = System.Drawing.Color.Silver;
            lblStationsNrNach.CanGrow = false;
            lblStationsNrNach.Dpi = 254f;
            lblStationsNrNach.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblStationsNrNach.LocationFloat = new DevExpress.Utils.PointFloat(925.2051f, 1145f);
            lblStationsNrNach.Name = "lblStationsNrNach";
            lblStationsNrNach.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblStationsNrNach.SizeF = new System.Drawing.SizeF(125f, 45.00006f);
            lblStationsNrNach.StylePriority.UseBackColor = false;
            lblStationsNrNach.StylePriority.UseFont = false;
            lblStationsNrNach.StylePriority.UseTextAlignment = false;
            lblStationsNrNach.Text = "Stat.Nr.";
            lblStationsNrNach.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            lblStationsNrVon.BackColor = System.Drawing.Color.Silver;
            lblStationsNrVon.CanGrow = false;
            lblStationsNrVon.Dpi = 254f;
            lblStationsNrVon.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblStationsNrVon.LocationFloat = new DevExpress.Utils.PointFloat(925.2051f, 985.0001f);
            lblStationsNrVon.Name = "lblStationsNrVon";
            lblStationsNrVon.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblStationsNrVon.SizeF = new System.Drawing.SizeF(125f, 45.00006f);
            lblStationsNrVon.StylePriority.UseBackColor = false;
            lblStationsNrVon.StylePriority.UseFont = false;
            lblStationsNrVon.StylePriority.UseTextAlignment = false;
            lblStationsNrVon.Text = "Stat.Nr.";
            lblStationsNrVon.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            lblZaehlerDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblZaehlerDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblZaehlerDaten.CanGrow = false;
            lblZaehlerDaten.Dpi = 254f;
            lblZaehlerDaten.Font = new System.Drawing.Font("Tahoma", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblZaehlerDaten.LocationFloat = new DevExpress.Utils.PointFloat(1408.313f, 909.9999f);
            lblZaehlerDaten.Name = "lblZaehlerDaten";
            lblZaehlerDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblZaehlerDaten.SizeF = new System.Drawing.SizeF(146.6873f, 59.99988f);
            lblZaehlerDaten.StylePriority.UseBorderColor = false;
            lblZaehlerDaten.StylePriority.UseBorders = false;
            lblZaehlerDaten.StylePriority.UseFont = false;
            lblZaehlerDaten.StylePriority.UseTextAlignment = false;
            lblZaehlerDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblBegleitkarteFooter.BorderColor = System.Drawing.Color.DarkGray;
            lblBegleitkarteFooter.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblBegleitkarteFooter.Dpi = 254f;
            lblBegleitkarteFooter.Font = new System.Drawing.Font("Tahoma", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblBegleitkarteFooter.LocationFloat = new DevExpress.Utils.PointFloat(24.99997f, 1785f);
            lblBegleitkarteFooter.Name = "lblBegleitkarteFooter";
            lblBegleitkarteFooter.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblBegleitkarteFooter.SizeF = new System.Drawing.SizeF(1543f, 58.42004f);
            lblBegleitkarteFooter.StylePriority.UseBorderColor = false;
            lblBegleitkarteFooter.StylePriority.UseBorders = false;
            lblBegleitkarteFooter.StylePriority.UseFont = false;
            lblBegleitkarteFooter.StylePriority.UseTextAlignment = false;
            lblBegleitkarteFooter.Text = "Begleitkarte nach Beendigung des Transportes zurück an NBB!";
            lblBegleitkarteFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            pnlNbbLinks.Borders = DevExpress.XtraPrinting.BorderSide.All;
            pnlNbbLinks.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[]
            {

            lnUnterschriftLinks,
            lblUnterschriftLinks,
            lblDatumLinks,
            lblNbbLinks,
            piDatumAktuell});
            pnlNbbLinks.Dpi = 254f;
            pnlNbbLinks.LocationFloat = new DevExpress.Utils.PointFloat(24.99997f, 1358.049f);
            pnlNbbLinks.Name = "pnlNbbLinks";
            pnlNbbLinks.SizeF = new System.Drawing.SizeF(750f, 330f);
            pnlNbbLinks.StylePriority.UseBorders = false;
            lnUnterschriftLinks.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lnUnterschriftLinks.BorderWidth = 2f;
            lnUnterschriftLinks.Dpi = 254f;
            lnUnterschriftLinks.LineWidth = 4;
            lnUnterschriftLinks.LocationFloat = new DevExpress.Utils.PointFloat(316.8855f, 247.5369f);
            lnUnterschriftLinks.Name = "lnUnterschriftLinks";
            lnUnterschriftLinks.SizeF = new System.Drawing.SizeF(388.9094f, 44.18811f);
            lnUnterschriftLinks.StylePriority.UseBorders = false;
            lnUnterschriftLinks.StylePriority.UseBorderWidth = false;
            lblUnterschriftLinks.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblUnterschriftLinks.CanGrow = false;
            lblUnterschriftLinks.Dpi = 254f;
            lblUnterschriftLinks.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblUnterschriftLinks.LocationFloat = new DevExpress.Utils.PointFloat(38.50011f, 229.4509f);
            lblUnterschriftLinks.Name = "lblUnterschriftLinks";
            lblUnterschriftLinks.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblUnterschriftLinks.SizeF = new System.Drawing.SizeF(255.4511f, 49.99976f);
            lblUnterschriftLinks.StylePriority.UseBorders = false;
            lblUnterschriftLinks.StylePriority.UseFont = false;
            lblUnterschriftLinks.Text = "Unterschrift";
            lblDatumLinks.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblDatumLinks.Dpi = 254f;
            lblDatumLinks.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblDatumLinks.LocationFloat = new DevExpress.Utils.PointFloat(38.50003f, 134.2009f);
            lblDatumLinks.Name = "lblDatumLinks";
            lblDatumLinks.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblDatumLinks.SizeF = new System.Drawing.SizeF(255.4511f, 50f);
            lblDatumLinks.StylePriority.UseBorders = false;
            lblDatumLinks.StylePriority.UseFont = false;
            lblDatumLinks.Text = "Datum";
            lblNbbLinks.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblNbbLinks.Dpi = 254f;
            lblNbbLinks.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblNbbLinks.LocationFloat = new DevExpress.Utils.PointFloat(38.50003f, 38.95093f);
            lblNbbLinks.Name = "lblNbbLinks";
            lblNbbLinks.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblNbbLinks.SizeF = new System.Drawing.SizeF(255.4511f, 50f);
            lblNbbLinks.StylePriority.UseBorders = false;
            lblNbbLinks.StylePriority.UseFont = false;
            lblNbbLinks.Text = "NBB - MS/HS";
            piDatumAktuell.BorderColor = System.Drawing.Color.DarkGray;
            piDatumAktuell.Dpi = 254f;
            piDatumAktuell.Format = "{0:dd.MM.yyyy}";
            piDatumAktuell.LocationFloat = new DevExpress.Utils.PointFloat(316.8855f, 132.1567f);
            piDatumAktuell.Name = "piDatumAktuell";
            piDatumAktuell.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            piDatumAktuell.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            piDatumAktuell.SizeF = new System.Drawing.SizeF(388.9094f, 52.04419f);
            piDatumAktuell.StylePriority.UseBorderColor = false;
            lblFahrzeug.CanGrow = false;
            lblFahrzeug.Dpi = 254f;
            lblFahrzeug.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblFahrzeug.LocationFloat = new DevExpress.Utils.PointFloat(24.99997f, 1250f);
            lblFahrzeug.Name = "lblFahrzeug";
            lblFahrzeug.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblFahrzeug.SizeF = new System.Drawing.SizeF(1543f, 58.42004f);
            lblFahrzeug.StylePriority.UseFont = false;
            lblFahrzeug.StylePriority.UseTextAlignment = false;
            lblFahrzeug.Text = "am, Datum:__________     mit Fahrzeug, PF - ___________     Unterschrift _________________";
            lblFahrzeug.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            lblZaehler.BorderColor = System.Drawing.Color.DarkGray;
            lblZaehler.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblZaehler.CanGrow = false;
            lblZaehler.Dpi = 254f;
            lblZaehler.Font = new System.Drawing.Font("Tahoma", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblZaehler.LocationFloat = new DevExpress.Utils.PointFloat(1195f, 909.9999f);
            lblZaehler.Name = "lblZaehler";
            lblZaehler.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblZaehler.SizeF = new System.Drawing.SizeF(213.3125f, 60f);
            lblZaehler.StylePriority.UseBorderColor = false;
            lblZaehler.StylePriority.UseBorders = false;
            lblZaehler.StylePriority.UseFont = false;
            lblZaehler.StylePriority.UseTextAlignment = false;
            lblZaehler.Text = "S_Zähler";
            lblZaehler.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            lblVonStrasseHausnrDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblVonStrasseHausnrDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblVonStrasseHausnrDaten.CanGrow = false;
            lblVonStrasseHausnrDaten.Dpi = 254f;
            lblVonStrasseHausnrDaten.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblVonStrasseHausnrDaten.LocationFloat = new DevExpress.Utils.PointFloat(825f, 925f);
            lblVonStrasseHausnrDaten.Name = "lblVonStrasseHausnrDaten";
            lblVonStrasseHausnrDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblVonStrasseHausnrDaten.SizeF = new System.Drawing.SizeF(100f, 44.99994f);
            lblVonStrasseHausnrDaten.StylePriority.UseBorderColor = false;
            lblVonStrasseHausnrDaten.StylePriority.UseBorders = false;
            lblVonStrasseHausnrDaten.StylePriority.UseFont = false;
            lblVonStrasseHausnrDaten.StylePriority.UseTextAlignment = false;
            lblVonStrasseHausnrDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            lblNachStationDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblNachStationDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblNachStationDaten.CanGrow = false;
            lblNachStationDaten.Dpi = 254f;
            lblNachStationDaten.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblNachStationDaten.LocationFloat = new DevExpress.Utils.PointFloat(265f, 1145f);
            lblNachStationDaten.Name = "lblNachStationDaten";
            lblNachStationDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblNachStationDaten.SizeF = new System.Drawing.SizeF(660f, 45f);
            lblNachStationDaten.StylePriority.UseBorderColor = false;
            lblNachStationDaten.StylePriority.UseBorders = false;
            lblNachStationDaten.StylePriority.UseFont = false;
            lblNachStationDaten.StylePriority.UseTextAlignment = false;
            lblNachStationDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            lblNachStrasseDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblNachStrasseDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblNachStrasseDaten.CanGrow = false;
            lblNachStrasseDaten.Dpi = 254f;
            lblNachStrasseDaten.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblNachStrasseDaten.LocationFloat = new DevExpress.Utils.PointFloat(265f, 1085f);
            lblNachStrasseDaten.Name = "lblNachStrasseDaten";
            lblNachStrasseDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblNachStrasseDaten.SizeF = new System.Drawing.SizeF(660f, 45f);
            lblNachStrasseDaten.StylePriority.UseBorderColor = false;
            lblNachStrasseDaten.StylePriority.UseBorders = false;
            lblNachStrasseDaten.StylePriority.UseFont = false;
            lblNachStrasseDaten.StylePriority.UseTextAlignment = false;
            lblNachStrasseDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            lblVonStationDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblVonStationDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblVonStationDaten.CanGrow = false;
            lblVonStationDaten.Dpi = 254f;
            lblVonStationDaten.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblVonStationDaten.LocationFloat = new DevExpress.Utils.PointFloat(265f, 985.0001f);
            lblVonStationDaten.Name = "lblVonStationDaten";
            lblVonStationDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblVonStationDaten.SizeF = new System.Drawing.SizeF(660f, 45f);
            lblVonStationDaten.StylePriority.UseBorderColor = false;
            lblVonStationDaten.StylePriority.UseBorders = false;
            lblVonStationDaten.StylePriority.UseFont = false;
            lblVonStationDaten.StylePriority.UseTextAlignment = false;
            lblVonStationDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            lblVonStrasseDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblVonStrasseDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblVonStrasseDaten.CanGrow = false;
            lblVonStrasseDaten.Dpi = 254f;
            lblVonStrasseDaten.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblVonStrasseDaten.LocationFloat = new DevExpress.Utils.PointFloat(265f, 925f);
            lblVonStrasseDaten.Name = "lblVonStrasseDaten";
            lblVonStrasseDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblVonStrasseDaten.SizeF = new System.Drawing.SizeF(560f, 44.99994f);
            lblVonStrasseDaten.StylePriority.UseBorderColor = false;
            lblVonStrasseDaten.StylePriority.UseBorders = false;
            lblVonStrasseDaten.StylePriority.UseFont = false;
            lblVonStrasseDaten.StylePriority.UseTextAlignment = false;
            lblVonStrasseDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            lblNachStation.BackColor = System.Drawing.Color.Silver;
            lblNachStation.Dpi = 254f;
            lblNachStation.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblNachStation.LocationFloat = new DevExpress.Utils.PointFloat(24.99997f, 1145f);
            lblNachStation.Name = "lblNachStation";
            lblNachStation.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblNachStation.SizeF = new System.Drawing.SizeF(220f, 45f);
            lblNachStation.StylePriority.UseBackColor = false;
            lblNachStation.StylePriority.UseFont = false;
            lblNachStation.StylePriority.UseTextAlignment = false;
            lblNachStation.Text = "Station";
            lblNachStation.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblNachStrasse.BackColor = System.Drawing.Color.Silver;
            lblNachStrasse.Dpi = 254f;
            lblNachStrasse.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblNachStrasse.LocationFloat = new DevExpress.Utils.PointFloat(24.99997f, 1085f);
            lblNachStrasse.Name = "lblNachStrasse";
            lblNachStrasse.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblNachStrasse.SizeF = new System.Drawing.SizeF(220f, 45f);
            lblNachStrasse.StylePriority.UseBackColor = false;
            lblNachStrasse.StylePriority.UseFont = false;
            lblNachStrasse.StylePriority.UseTextAlignment = false;
            lblNachStrasse.Text = "nach Straße:";
            lblNachStrasse.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblVonStation.BackColor = System.Drawing.Color.Silver;
            lblVonStation.Dpi = 254f;
            lblVonStation.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblVonStation.LocationFloat = new DevExpress.Utils.PointFloat(24.99997f, 985f);
            lblVonStation.Name = "lblVonStation";
            lblVonStation.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblVonStation.SizeF = new System.Drawing.SizeF(220f, 45f);
            lblVonStation.StylePriority.UseBackColor = false;
            lblVonStation.StylePriority.UseFont = false;
            lblVonStation.StylePriority.UseTextAlignment = false;
            lblVonStation.Text = "Station";
            lblVonStation.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblVonStrasse.BackColor = System.Drawing.Color.Silver;
            lblVonStrasse.Dpi = 254f;
            lblVonStrasse.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblVonStrasse.LocationFloat = new DevExpress.Utils.PointFloat(24.99997f, 925f);
            lblVonStrasse.Name = "lblVonStrasse";
            lblVonStrasse.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblVonStrasse.SizeF = new System.Drawing.SizeF(220f, 45f);
            lblVonStrasse.StylePriority.UseBackColor = false;
            lblVonStrasse.StylePriority.UseFont = false;
            lblVonStrasse.StylePriority.UseTextAlignment = false;
            lblVonStrasse.Text = "von Straße:";
            lblVonStrasse.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            pnlBetriebsdaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            pnlBetriebsdaten.BorderWidth = 2;
            pnlBetriebsdaten.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[]
            {

            lblPcbGehaltDatenSuffix,
            lblGesamtgewichtSuffix,
            lblOelgewichtSuffix,
            lblLeistungSuffix,
            lblTypDaten,
            lblGesamtgewichtDaten,
            lblOelgewichtDaten,
            lblBaujahrDaten,
            lblLeistungDaten,
            lblTyp,
            lblGesamtgewicht,
            lblOelgewicht,
            lblBaujahr,
            lblLeistung,
            lblPcbGehaltDaten,
            lblLorbevelNrDaten,
            lblFabrikNrDaten,
            lblFabrikatDaten,
            lblPcbGehalt,
            lblLorbevelNr,
            lblFabrikNr,
            lblFabrikat,
            lblBetriebsdaten});
            pnlBetriebsdaten.Dpi = 254f;
            pnlBetriebsdaten.LocationFloat = new DevExpress.Utils.PointFloat(24.99992f, 385f);
            pnlBetriebsdaten.Name = "pnlBetriebsdaten";
            pnlBetriebsdaten.SizeF = new System.Drawing.SizeF(1543f, 470f);
            pnlBetriebsdaten.StylePriority.UseBorders = false;
            pnlBetriebsdaten.StylePriority.UseBorderWidth = false;
            lblPcbGehaltDatenSuffix.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblPcbGehaltDatenSuffix.CanGrow = false;
            lblPcbGehaltDatenSuffix.Dpi = 254f;
            lblPcbGehaltDatenSuffix.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblPcbGehaltDatenSuffix.LocationFloat = new DevExpress.Utils.PointFloat(705.795f, 395f);
            lblPcbGehaltDatenSuffix.Name = "lblPcbGehaltDatenSuffix";
            lblPcbGehaltDatenSuffix.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblPcbGehaltDatenSuffix.SizeF = new System.Drawing.SizeF(266.9067f, 58.42004f);
            lblPcbGehaltDatenSuffix.StylePriority.UseBorders = false;
            lblPcbGehaltDatenSuffix.StylePriority.UseFont = false;
            lblPcbGehaltDatenSuffix.StylePriority.UseTextAlignment = false;
            lblPcbGehaltDatenSuffix.Text = " mg/kg (ppm)";
            lblPcbGehaltDatenSuffix.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            lblGesamtgewichtSuffix.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblGesamtgewichtSuffix.Dpi = 254f;
            lblGesamtgewichtSuffix.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblGesamtgewichtSuffix.LocationFloat = new DevExpress.Utils.PointFloat(1430f, 306.2501f);
            lblGesamtgewichtSuffix.Name = "lblGesamtgewichtSuffix";
            lblGesamtgewichtSuffix.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblGesamtgewichtSuffix.SizeF = new System.Drawing.SizeF(100f, 58.42f);
            lblGesamtgewichtSuffix.StylePriority.UseBorders = false;
            lblGesamtgewichtSuffix.StylePriority.UseFont = false;
            lblGesamtgewichtSuffix.StylePriority.UseTextAlignment = false;
            lblGesamtgewichtSuffix.Text = "kg";
            lblGesamtgewichtSuffix.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblOelgewichtSuffix.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblOelgewichtSuffix.Dpi = 254f;
            lblOelgewichtSuffix.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblOelgewichtSuffix.LocationFloat = new DevExpress.Utils.PointFloat(1430f, 216.5798f);
            lblOelgewichtSuffix.Name = "lblOelgewichtSuffix";
            lblOelgewichtSuffix.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblOelgewichtSuffix.SizeF = new System.Drawing.SizeF(100f, 58.42f);
            lblOelgewichtSuffix.StylePriority.UseBorders = false;
            lblOelgewichtSuffix.StylePriority.UseFont = false;
            lblOelgewichtSuffix.StylePriority.UseTextAlignment = false;
            lblOelgewichtSuffix.Text = "kg";
            lblOelgewichtSuffix.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblLeistungSuffix.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblLeistungSuffix.Dpi = 254f;
            lblLeistungSuffix.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblLeistungSuffix.LocationFloat = new DevExpress.Utils.PointFloat(1430f, 39.99996f);
            lblLeistungSuffix.Name = "lblLeistungSuffix";
            lblLeistungSuffix.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblLeistungSuffix.SizeF = new System.Drawing.SizeF(100f, 58.42f);
            lblLeistungSuffix.StylePriority.UseBorders = false;
            lblLeistungSuffix.StylePriority.UseFont = false;
            lblLeistungSuffix.StylePriority.UseTextAlignment = false;
            lblLeistungSuffix.Text = "kVA";
            lblLeistungSuffix.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblTypDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblTypDaten.BorderWidth = 1f;
            lblTypDaten.CanGrow = false;
            lblTypDaten.Dpi = 254f;
            lblTypDaten.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblTypDaten.LocationFloat = new DevExpress.Utils.PointFloat(1230f, 394.9998f);
            lblTypDaten.Name = "lblTypDaten";
            lblTypDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblTypDaten.SizeF = new System.Drawing.SizeF(199.9999f, 58.41992f);
            lblTypDaten.StylePriority.UseBorderColor = false;
            lblTypDaten.StylePriority.UseBorderWidth = false;
            lblTypDaten.StylePriority.UseFont = false;
            lblGesamtgewichtDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblGesamtgewichtDaten.BorderWidth = 1f;
            lblGesamtgewichtDaten.CanGrow = false;
            lblGesamtgewichtDaten.Dpi = 254f;
            lblGesamtgewichtDaten.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblGesamtgewichtDaten.LocationFloat = new DevExpress.Utils.PointFloat(1230f, 306.2501f);
            lblGesamtgewichtDaten.Name = "lblGesamtgewichtDaten";
            lblGesamtgewichtDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblGesamtgewichtDaten.SizeF = new System.Drawing.SizeF(200f, 58.41992f);
            lblGesamtgewichtDaten.StylePriority.UseBorderColor = false;
            lblGesamtgewichtDaten.StylePriority.UseBorderWidth = false;
            lblGesamtgewichtDaten.StylePriority.UseFont = false;
            lblOelgewichtDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblOelgewichtDaten.BorderWidth = 1f;
            lblOelgewichtDaten.CanGrow = false;
            lblOelgewichtDaten.Dpi = 254f;
            lblOelgewichtDaten.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblOelgewichtDaten.LocationFloat = new DevExpress.Utils.PointFloat(1230f, 216.5799f);
            lblOelgewichtDaten.Name = "lblOelgewichtDaten";
            lblOelgewichtDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblOelgewichtDaten.SizeF = new System.Drawing.SizeF(200f, 58.41992f);
            lblOelgewichtDaten.StylePriority.UseBorderColor = false;
            lblOelgewichtDaten.StylePriority.UseBorderWidth = false;
            lblOelgewichtDaten.StylePriority.UseFont = false;
            lblBaujahrDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblBaujahrDaten.BorderWidth = 1f;
            lblBaujahrDaten.CanGrow = false;
            lblBaujahrDaten.Dpi = 254f;
            lblBaujahrDaten.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblBaujahrDaten.LocationFloat = new DevExpress.Utils.PointFloat(1230f, 128.7499f);
            lblBaujahrDaten.Name = "lblBaujahrDaten";
            lblBaujahrDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblBaujahrDaten.SizeF = new System.Drawing.SizeF(200f, 58.41992f);
            lblBaujahrDaten.StylePriority.UseBorderColor = false;
            lblBaujahrDaten.StylePriority.UseBorderWidth = false;
            lblBaujahrDaten.StylePriority.UseFont = false;
            lblLeistungDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblLeistungDaten.BorderWidth = 1f;
            lblLeistungDaten.CanGrow = false;
            lblLeistungDaten.Dpi = 254f;
            lblLeistungDaten.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblLeistungDaten.LocationFloat = new DevExpress.Utils.PointFloat(1230f, 40.57986f);
            lblLeistungDaten.Name = "lblLeistungDaten";
            lblLeistungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblLeistungDaten.SizeF = new System.Drawing.SizeF(200f, 58.41992f);
            lblLeistungDaten.StylePriority.UseBorderColor = false;
            lblLeistungDaten.StylePriority.UseBorderWidth = false;
            lblLeistungDaten.StylePriority.UseFont = false;
            lblTyp.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblTyp.Dpi = 254f;
            lblTyp.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblTyp.LocationFloat = new DevExpress.Utils.PointFloat(1020f, 394.9999f);
            lblTyp.Name = "lblTyp";
            lblTyp.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblTyp.SizeF = new System.Drawing.SizeF(190f, 50f);
            lblTyp.StylePriority.UseBorders = false;
            lblTyp.StylePriority.UseFont = false;
            lblTyp.StylePriority.UseTextAlignment = false;
            lblTyp.Text = "Typ:";
            lblTyp.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblGesamtgewicht.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblGesamtgewicht.Dpi = 254f;
            lblGesamtgewicht.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblGesamtgewicht.LocationFloat = new DevExpress.Utils.PointFloat(894.8001f, 306.2501f);
            lblGesamtgewicht.Name = "lblGesamtgewicht";
            lblGesamtgewicht.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblGesamtgewicht.SizeF = new System.Drawing.SizeF(315.1998f, 49.99994f);
            lblGesamtgewicht.StylePriority.UseBorders = false;
            lblGesamtgewicht.StylePriority.UseFont = false;
            lblGesamtgewicht.StylePriority.UseTextAlignment = false;
            lblGesamtgewicht.Text = "Gesamtgewicht";
            lblGesamtgewicht.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblOelgewicht.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblOelgewicht.Dpi = 254f;
            lblOelgewicht.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblOelgewicht.LocationFloat = new DevExpress.Utils.PointFloat(1020f, 217.5f);
            lblOelgewicht.Name = "lblOelgewicht";
            lblOelgewicht.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblOelgewicht.SizeF = new System.Drawing.SizeF(190f, 50f);
            lblOelgewicht.StylePriority.UseBorders = false;
            lblOelgewicht.StylePriority.UseFont = false;
            lblOelgewicht.StylePriority.UseTextAlignment = false;
            lblOelgewicht.Text = "Ölgewicht";
            lblOelgewicht.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblBaujahr.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblBaujahr.Dpi = 254f;
            lblBaujahr.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblBaujahr.LocationFloat = new DevExpress.Utils.PointFloat(1020f, 128.7499f);
            lblBaujahr.Name = "lblBaujahr";
            lblBaujahr.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblBaujahr.SizeF = new System.Drawing.SizeF(190f, 50f);
            lblBaujahr.StylePriority.UseBorders = false;
            lblBaujahr.StylePriority.UseFont = false;
            lblBaujahr.StylePriority.UseTextAlignment = false;
            lblBaujahr.Text = "Baujahr";
            lblBaujahr.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblLeistung.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblLeistung.Dpi = 254f;
            lblLeistung.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblLeistung.LocationFloat = new DevExpress.Utils.PointFloat(1020f, 40f);
            lblLeistung.Name = "lblLeistung";
            lblLeistung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblLeistung.SizeF = new System.Drawing.SizeF(190f, 50f);
            lblLeistung.StylePriority.UseBorders = false;
            lblLeistung.StylePriority.UseFont = false;
            lblLeistung.StylePriority.UseTextAlignment = false;
            lblLeistung.Text = "Leistung";
            lblLeistung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblPcbGehaltDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblPcbGehaltDaten.BorderWidth = 1f;
            lblPcbGehaltDaten.CanGrow = false;
            lblPcbGehaltDaten.Dpi = 254f;
            lblPcbGehaltDaten.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblPcbGehaltDaten.LocationFloat = new DevExpress.Utils.PointFloat(285.795f, 395f);
            lblPcbGehaltDaten.Name = "lblPcbGehaltDaten";
            lblPcbGehaltDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblPcbGehaltDaten.SizeF = new System.Drawing.SizeF(420f, 58.42f);
            lblPcbGehaltDaten.StylePriority.UseBorderColor = false;
            lblPcbGehaltDaten.StylePriority.UseBorderWidth = false;
            lblPcbGehaltDaten.StylePriority.UseFont = false;
            lblLorbevelNrDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblLorbevelNrDaten.BorderWidth = 1f;
            lblLorbevelNrDaten.CanGrow = false;
            lblLorbevelNrDaten.Dpi = 254f;
            lblLorbevelNrDaten.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblLorbevelNrDaten.LocationFloat = new DevExpress.Utils.PointFloat(285.795f, 310f);
            lblLorbevelNrDaten.Name = "lblLorbevelNrDaten";
            lblLorbevelNrDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblLorbevelNrDaten.SizeF = new System.Drawing.SizeF(420f, 58.42f);
            lblLorbevelNrDaten.StylePriority.UseBorderColor = false;
            lblLorbevelNrDaten.StylePriority.UseBorderWidth = false;
            lblLorbevelNrDaten.StylePriority.UseFont = false;
            lblFabrikNrDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblFabrikNrDaten.BorderWidth = 1f;
            lblFabrikNrDaten.CanGrow = false;
            lblFabrikNrDaten.Dpi = 254f;
            lblFabrikNrDaten.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblFabrikNrDaten.LocationFloat = new DevExpress.Utils.PointFloat(285.795f, 224.9999f);
            lblFabrikNrDaten.Name = "lblFabrikNrDaten";
            lblFabrikNrDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblFabrikNrDaten.SizeF = new System.Drawing.SizeF(420f, 58.42f);
            lblFabrikNrDaten.StylePriority.UseBorderColor = false;
            lblFabrikNrDaten.StylePriority.UseBorderWidth = false;
            lblFabrikNrDaten.StylePriority.UseFont = false;
            lblFabrikatDaten.BorderColor = System.Drawing.Color.DarkGray;
            lblFabrikatDaten.BorderWidth = 1f;
            lblFabrikatDaten.CanGrow = false;
            lblFabrikatDaten.Dpi = 254f;
            lblFabrikatDaten.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblFabrikatDaten.LocationFloat = new DevExpress.Utils.PointFloat(285.795f, 140f);
            lblFabrikatDaten.Name = "lblFabrikatDaten";
            lblFabrikatDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblFabrikatDaten.SizeF = new System.Drawing.SizeF(420f, 58.42f);
            lblFabrikatDaten.StylePriority.UseBorderColor = false;
            lblFabrikatDaten.StylePriority.UseBorderWidth = false;
            lblFabrikatDaten.StylePriority.UseFont = false;
            lblPcbGehalt.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblPcbGehalt.Dpi = 254f;
            lblPcbGehalt.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblPcbGehalt.LocationFloat = new DevExpress.Utils.PointFloat(24.99992f, 395.0001f);
            lblPcbGehalt.Name = "lblPcbGehalt";
            lblPcbGehalt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblPcbGehalt.SizeF = new System.Drawing.SizeF(250f, 50f);
            lblPcbGehalt.StylePriority.UseBorders = false;
            lblPcbGehalt.StylePriority.UseFont = false;
            lblPcbGehalt.StylePriority.UseTextAlignment = false;
            lblPcbGehalt.Text = "PCB - Gehalt";
            lblPcbGehalt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblLorbevelNr.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblLorbevelNr.Dpi = 254f;
            lblLorbevelNr.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblLorbevelNr.LocationFloat = new DevExpress.Utils.PointFloat(24.99992f, 310f);
            lblLorbevelNr.Name = "lblLorbevelNr";
            lblLorbevelNr.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblLorbevelNr.SizeF = new System.Drawing.SizeF(250f, 50f);
            lblLorbevelNr.StylePriority.UseBorders = false;
            lblLorbevelNr.StylePriority.UseFont = false;
            lblLorbevelNr.StylePriority.UseTextAlignment = false;
            lblLorbevelNr.Text = "LORBEVEL-SV-Nr.";
            lblLorbevelNr.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblFabrikNr.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblFabrikNr.Dpi = 254f;
            lblFabrikNr.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblFabrikNr.LocationFloat = new DevExpress.Utils.PointFloat(24.99992f, 224.9999f);
            lblFabrikNr.Name = "lblFabrikNr";
            lblFabrikNr.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblFabrikNr.SizeF = new System.Drawing.SizeF(250f, 50f);
            lblFabrikNr.StylePriority.UseBorders = false;
            lblFabrikNr.StylePriority.UseFont = false;
            lblFabrikNr.StylePriority.UseTextAlignment = false;
            lblFabrikNr.Text = "Fabrik-Nr.";
            lblFabrikNr.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblFabrikat.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblFabrikat.Dpi = 254f;
            lblFabrikat.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblFabrikat.LocationFloat = new DevExpress.Utils.PointFloat(24.99992f, 140f);
            lblFabrikat.Name = "lblFabrikat";
            lblFabrikat.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblFabrikat.SizeF = new System.Drawing.SizeF(250f, 50f);
            lblFabrikat.StylePriority.UseBorders = false;
            lblFabrikat.StylePriority.UseFont = false;
            lblFabrikat.StylePriority.UseTextAlignment = false;
            lblFabrikat.Text = "Fabrikat";
            lblFabrikat.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblBetriebsdaten.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblBetriebsdaten.Dpi = 254f;
            lblBetriebsdaten.Font = new System.Drawing.Font("Tahoma", 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblBetriebsdaten.LocationFloat = new DevExpress.Utils.PointFloat(24.99992f, 25.00001f);
            lblBetriebsdaten.Name = "lblBetriebsdaten";
            lblBetriebsdaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblBetriebsdaten.SizeF = new System.Drawing.SizeF(357f, 74f);
            lblBetriebsdaten.StylePriority.UseBorders = false;
            lblBetriebsdaten.StylePriority.UseFont = false;
            lblBetriebsdaten.Text = "Betriebsdaten";
            lblAbfallschluessel.Dpi = 254f;
            lblAbfallschluessel.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblAbfallschluessel.ForeColor = System.Drawing.Color.Blue;
            lblAbfallschluessel.LocationFloat = new DevExpress.Utils.PointFloat(24.99992f, 300f);
            lblAbfallschluessel.Name = "lblAbfallschluessel";
            lblAbfallschluessel.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblAbfallschluessel.SizeF = new System.Drawing.SizeF(1543f, 48f);
            lblAbfallschluessel.StylePriority.UseFont = false;
            lblAbfallschluessel.StylePriority.UseForeColor = false;
            lblAbfallschluessel.StylePriority.UseTextAlignment = false;
            lblAbfallschluessel.Text = " Abfallschlüssel Nr.:  54 106,  gilt nur bei Öl-Transformator";
            lblAbfallschluessel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            lblBegleitkarteHeader.BorderColor = System.Drawing.Color.Blue;
            lblBegleitkarteHeader.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblBegleitkarteHeader.Dpi = 254f;
            lblBegleitkarteHeader.Font = new System.Drawing.Font("Tahoma", 20f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblBegleitkarteHeader.ForeColor = System.Drawing.Color.Blue;
            lblBegleitkarteHeader.LocationFloat = new DevExpress.Utils.PointFloat(24.99992f, 200f);
            lblBegleitkarteHeader.Name = "lblBegleitkarteHeader";
            lblBegleitkarteHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblBegleitkarteHeader.SizeF = new System.Drawing.SizeF(1543f, 90f);
            lblBegleitkarteHeader.StylePriority.UseBorderColor = false;
            lblBegleitkarteHeader.StylePriority.UseBorders = false;
            lblBegleitkarteHeader.StylePriority.UseFont = false;
            lblBegleitkarteHeader.StylePriority.UseForeColor = false;
            lblBegleitkarteHeader.StylePriority.UseTextAlignment = false;
            lblBegleitkarteHeader.Text = "Begleitkarte für Transformatoren";
            lblBegleitkarteHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            pbLogoLorbevel.Dpi = 254f;
            pbLogoLorbevel.Image = (System.Drawing.Image)resources.GetObject("pbLogoLorbevel.Image");
            pbLogoLorbevel.LocationFloat = new DevExpress.Utils.PointFloat(1380f, 39.99998f);
            pbLogoLorbevel.Name = "pbLogoLorbevel";
            pbLogoLorbevel.SizeF = new System.Drawing.SizeF(175f, 120f);
            pbLogoLorbevel.Sizing = DevExpress.XtraPrinting.ImageSizeMode.Squeeze;
            lblNetzbau.Dpi = 254f;
            lblNetzbau.Font = new System.Drawing.Font("Tahoma", 18f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblNetzbau.LocationFloat = new DevExpress.Utils.PointFloat(50f, 40f);
            lblNetzbau.Name = "lblNetzbau";
            lblNetzbau.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblNetzbau.SizeF = new System.Drawing.SizeF(660f, 82f);
            lblNetzbau.StylePriority.UseFont = false;
            lblNetzbau.Text = "Netzbau / Netzbetrieb";
            pnlNbbRechts.Borders = DevExpress.XtraPrinting.BorderSide.All;
            pnlNbbRechts.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[]
            {

            lnDatumRechts,
            lblNbbRechts,
            lblDatumRechts,
            lblUnterschriftRechts,
            lnUnterschriftRechts});
            pnlNbbRechts.Dpi = 254f;
            pnlNbbRechts.LocationFloat = new DevExpress.Utils.PointFloat(817.9998f, 1358.049f);
            pnlNbbRechts.Name = "pnlNbbRechts";
            pnlNbbRechts.SizeF = new System.Drawing.SizeF(750f, 330f);
            pnlNbbRechts.StylePriority.UseBorders = false;
            lnDatumRechts.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lnDatumRechts.BorderWidth = 2f;
            lnDatumRechts.Dpi = 254f;
            lnDatumRechts.LineWidth = 4;
            lnDatumRechts.LocationFloat = new DevExpress.Utils.PointFloat(348.0907f, 151.7959f);
            lnDatumRechts.Name = "lnDatumRechts";
            lnDatumRechts.SizeF = new System.Drawing.SizeF(388.9094f, 44.18811f);
            lnDatumRechts.StylePriority.UseBorders = false;
            lnDatumRechts.StylePriority.UseBorderWidth = false;
            lblNbbRechts.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblNbbRechts.Dpi = 254f;
            lblNbbRechts.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblNbbRechts.LocationFloat = new DevExpress.Utils.PointFloat(56.2049f, 38.95081f);
            lblNbbRechts.Name = "lblNbbRechts";
            lblNbbRechts.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblNbbRechts.SizeF = new System.Drawing.SizeF(255.4511f, 50f);
            lblNbbRechts.StylePriority.UseBorders = false;
            lblNbbRechts.StylePriority.UseFont = false;
            lblNbbRechts.Text = "NBB - MS/HS";
            lblDatumRechts.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblDatumRechts.CanGrow = false;
            lblDatumRechts.Dpi = 254f;
            lblDatumRechts.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblDatumRechts.LocationFloat = new DevExpress.Utils.PointFloat(56.2049f, 134.2009f);
            lblDatumRechts.Name = "lblDatumRechts";
            lblDatumRechts.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblDatumRechts.SizeF = new System.Drawing.SizeF(255.4511f, 50f);
            lblDatumRechts.StylePriority.UseBorders = false;
            lblDatumRechts.StylePriority.UseFont = false;
            lblDatumRechts.Text = "Datum";
            lblUnterschriftRechts.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblUnterschriftRechts.CanGrow = false;
            lblUnterschriftRechts.Dpi = 254f;
            lblUnterschriftRechts.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblUnterschriftRechts.LocationFloat = new DevExpress.Utils.PointFloat(56.2049f, 229.4509f);
            lblUnterschriftRechts.Name = "lblUnterschriftRechts";
            lblUnterschriftRechts.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblUnterschriftRechts.SizeF = new System.Drawing.SizeF(255.4511f, 49.99976f);
            lblUnterschriftRechts.StylePriority.UseBorders = false;
            lblUnterschriftRechts.StylePriority.UseFont = false;
            lblUnterschriftRechts.Text = "Unterschrift";
            lnUnterschriftRechts.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lnUnterschriftRechts.BorderWidth = 2f;
            lnUnterschriftRechts.Dpi = 254f;
            lnUnterschriftRechts.LineWidth = 4;
            lnUnterschriftRechts.LocationFloat = new DevExpress.Utils.PointFloat(348.0907f, 247.5369f);
            lnUnterschriftRechts.Name = "lnUnterschriftRechts";
            lnUnterschriftRechts.SizeF = new System.Drawing.SizeF(388.9094f, 44.18811f);
            lnUnterschriftRechts.StylePriority.UseBorders = false;
            lnUnterschriftRechts.StylePriority.UseBorderWidth = false;
            TopMargin.Dpi = 254f;
            TopMargin.HeightF = 254f;
            TopMargin.Name = "TopMargin";
            TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254f);
            TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            BottomMargin.Dpi = 254f;
            BottomMargin.HeightF = 254f;
            BottomMargin.Name = "BottomMargin";
            BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254f);
            BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            base.Bands.AddRange(new DevExpress.XtraReports.UI.Band[]
            {

                Detail,
                TopMargin,
                BottomMargin
            });

            Dpi = 254f;
            Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Margins = new System.Drawing.Printing.Margins(254, 254, 254, 254);
            base.PageHeight = 2969;
            base.PageWidth = 2101;
            PaperKind = System.Drawing.Printing.PaperKind.A4;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            base.SnapGridSize = 31.75f;
            base.Version = "10.2";
            AfterPrint += new EventHandler(TrafoBegleitSchein_AfterPrint);
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }
    }
}
