/*
 * Builds an A4 report that lists the findings of one inspection, with one block of captioned rows
 * per data row. The parameterized constructor fills the page header with location names and
 * inspection info. It then binds the data set and keeps only the rows whose id_inspektion matches
 * a string parameter. InitializeComponent lays out the header, the detail block and the
 * page-number footer.
 */
#region

using System;
using System.Data;

#endregion

namespace ruevBericht {
    /// <summary>
    ///     Ausgabeseite für die Auflistung der Auffälligkeiten einer Inspektion.
    /// </summary>
    /// <Modified>05.03.2025</Modified>
    public class RUEV_Auffaelligkeiten : DevExpress.XtraReports.UI.XtraReport {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRLabel lblAnlagenNr;
        private DevExpress.XtraReports.UI.XRLabel lblNummer;
        private DevExpress.XtraReports.UI.XRLabel lblNummerDaten;
        private DevExpress.XtraReports.UI.XRLabel lblLageDaten;
        private DevExpress.XtraReports.UI.XRLabel lblLage;
        private DevExpress.XtraReports.UI.XRLabel lblBewertungspunkte;
        private DevExpress.XtraReports.UI.XRLabel lblArtDaten;
        private DevExpress.XtraReports.UI.XRLabel lblArt;
        private DevExpress.XtraReports.UI.XRLabel lblBewertungspunkteDaten;
        private DevExpress.XtraReports.UI.XRLabel lblBemerkungDaten;
        private DevExpress.XtraReports.UI.XRLabel lblBemerkung;
        private DevExpress.XtraReports.UI.XRLabel lblUrsacheDaten;
        private DevExpress.XtraReports.UI.XRLabel lblUrsache;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo1;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo2;
        private DevExpress.XtraReports.UI.XRLabel lblGefaehrdungDaten;
        private DevExpress.XtraReports.UI.XRLabel lblGefaehrdung;
        private DevExpress.XtraReports.UI.XRLabel lblInspektion;
        private DevExpress.XtraReports.UI.XRLabel lblBezeichnerLiegenschaft;
        private DevExpress.XtraReports.UI.XRLabel lblBezeichnerGebaeude;
        private DevExpress.XtraReports.UI.XRLabel lblBezeichnerGebaeudeteil;
        private DevExpress.XtraReports.UI.XRLabel lblBewertung;
        private DevExpress.XtraReports.UI.XRLabel lblIstNeubewertungDaten;
        private DevExpress.XtraReports.UI.XRLabel lblIstNeubewertung;
        private DevExpress.XtraReports.UI.XRLabel lblBewertungDaten;

        /// <summary>
        ///     Konstruktor für die Klasse "RUEV_Auffaelligkeiten".
        /// </summary>
        public RUEV_Auffaelligkeiten() {
            // Builds only the layout, with no data, bindings or filter.
            InitializeComponent();
        }

        /// <summary>
        ///     Konstruktor für die Klasse "RUEV_Auffaelligkeiten".
        /// </summary>
        /// <param name="lageBezeichner"></param>
        /// <param name="inspektionsDatum"></param>
        /// <param name="inspektionsArt"></param>
        /// <param name="art"></param>
        /// <param name="dataSet"></param>
        /// <param name="parameterWert"></param>
        public RUEV_Auffaelligkeiten(string[] lageBezeichner, string inspektionsDatum, string inspektionsArt, string art, DataSet dataSet, string parameterWert) {
            // Must run first, because the labels used below are created there; before it they are
            // still null.
            InitializeComponent();

            lblAnlagenNr.Text = art;
            // Element 0 of lageBezeichner is never shown; elements 1 to 3 fill the three location
            // lines. Missing elements show "-", so an array of length 2 fills the first line and
            // gives "-" for the other two. The array itself must not be null.
            lblBezeichnerLiegenschaft.Text = lageBezeichner.Length > 1 ? lageBezeichner[1] : "-";
            lblBezeichnerGebaeude.Text = lageBezeichner.Length > 2 ? lageBezeichner[2] : "-";
            lblBezeichnerGebaeudeteil.Text = lageBezeichner.Length > 3 ? lageBezeichner[3] : "-";
            lblInspektion.Text = string.Format("{0} - {1}", inspektionsDatum, inspektionsArt);

            DataSource = dataSet;
            // The parameter name must match the one in FilterString below, or the filter cannot
            // resolve it.
            DevExpress.XtraReports.Parameters.Parameter parameter = new DevExpress.XtraReports.Parameters.Parameter();
            parameter.Name = "id_inspektion";
            parameter.Type = Type.GetType("System.String");
            parameter.Value = parameterWert;
            Parameters.Add(parameter);
            // Keeps the viewer from asking for the parameter, so the preset value is used
            // directly.
            RequestParameters = false;

            // Only rows whose id_inspektion column equals parameterWert as a string are printed.
            FilterString = "[id_inspektion] = [Parameters.id_inspektion]";
            // Each binding names a column of the passed data set; the names must match that data
            // set's columns.
            lblNummerDaten.DataBindings.Add("Text", dataSet, "lfd_nummer");
            lblArtDaten.DataBindings.Add("Text", dataSet, "typ_auffaelligkeit");
            lblLageDaten.DataBindings.Add("Text", dataSet, "lage");

            lblBewertungspunkteDaten.DataBindings.Add("Text", dataSet, "bewertungspunkte");
            lblUrsacheDaten.DataBindings.Add("Text", dataSet, "ursache");
            lblGefaehrdungDaten.DataBindings.Add("Text", dataSet, "gefaehrdung");
            lblIstNeubewertungDaten.DataBindings.Add("Text", dataSet, "istneubewertung");
            lblBewertungDaten.DataBindings.Add("Text", dataSet, "bewertung");
            lblBemerkungDaten.DataBindings.Add("Text", dataSet, "bemerkung");
        }

        /// <summary>
        ///     Gibt die verwendeten Ressourcen frei.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            // The designer container is released only on explicit disposal, before the base report
            // cleans up.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer

        /// <summary>
        /// Units are tenths of a millimetre (Dpi 254). Detail rows are 70 high and stacked at y 0,
        /// 70 … 560. Captions are 275 wide at x 0 and values are 1475 wide at x 275, so a row spans
        /// 1750 of the 1753 left by page width 2101 minus margins 249 and 99. KeepTogether keeps a
        /// finding on one page. Value labels that leave CanGrow at its default can grow with long
        /// text.
        /// </summary>
        private void InitializeComponent() {
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            lblBewertungDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblBewertung = new DevExpress.XtraReports.UI.XRLabel();
            lblIstNeubewertungDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblIstNeubewertung = new DevExpress.XtraReports.UI.XRLabel();
            lblGefaehrdungDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblGefaehrdung = new DevExpress.XtraReports.UI.XRLabel();
            lblBemerkungDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblBemerkung = new DevExpress.XtraReports.UI.XRLabel();
            lblUrsacheDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblUrsache = new DevExpress.XtraReports.UI.XRLabel();
            lblBewertungspunkteDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblBewertungspunkte = new DevExpress.XtraReports.UI.XRLabel();
            lblLageDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblLage = new DevExpress.XtraReports.UI.XRLabel();
            lblNummerDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblNummer = new DevExpress.XtraReports.UI.XRLabel();
            lblArtDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblArt = new DevExpress.XtraReports.UI.XRLabel();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            lblBezeichnerGebaeudeteil = new DevExpress.XtraReports.UI.XRLabel();
            lblBezeichnerGebaeude = new DevExpress.XtraReports.UI.XRLabel();
            lblBezeichnerLiegenschaft = new DevExpress.XtraReports.UI.XRLabel();
            lblInspektion = new DevExpress.XtraReports.UI.XRLabel();
            xrPageInfo2 = new DevExpress.XtraReports.UI.XRPageInfo();
            lblAnlagenNr = new DevExpress.XtraReports.UI.XRLabel();
            PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            xrPageInfo1 = new DevExpress.XtraReports.UI.XRPageInfo();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            //
            // Detail
            //
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                lblBewertungDaten, lblBewertung, lblIstNeubewertungDaten, lblIstNeubewertung,
                lblGefaehrdungDaten, lblGefaehrdung, lblBemerkungDaten, lblBemerkung,
                lblUrsacheDaten, lblUrsache, lblBewertungspunkteDaten, lblBewertungspunkte,
                lblLageDaten, lblLage, lblNummerDaten, lblNummer, lblArtDaten, lblArt
            });
            Detail.Dpi = 254f;
            Detail.HeightF = 1000f;
            Detail.KeepTogether = true;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254f);
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            //
            // lblBewertungDaten
            //
            lblBewertungDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            lblBewertungDaten.Dpi = 254f;
            lblBewertungDaten.LocationFloat = new DevExpress.Utils.PointFloat(275f, 490f);
            lblBewertungDaten.Multiline = true;
            lblBewertungDaten.Name = "lblBewertungDaten";
            lblBewertungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 10, 254f);
            lblBewertungDaten.SizeF = new System.Drawing.SizeF(1475f, 70f);
            lblBewertungDaten.StylePriority.UseBorders = false;
            lblBewertungDaten.StylePriority.UsePadding = false;
            lblBewertungDaten.StylePriority.UseTextAlignment = false;
            lblBewertungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblBewertung
            //
            lblBewertung.BackColor = System.Drawing.Color.Gainsboro;
            lblBewertung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            lblBewertung.CanGrow = false;
            lblBewertung.Dpi = 254f;
            lblBewertung.LocationFloat = new DevExpress.Utils.PointFloat(0.0003633499f, 490.0002f);
            lblBewertung.Name = "lblBewertung";
            lblBewertung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblBewertung.SizeF = new System.Drawing.SizeF(275f, 70f);
            lblBewertung.StylePriority.UseBackColor = false;
            lblBewertung.StylePriority.UseBorders = false;
            lblBewertung.StylePriority.UseTextAlignment = false;
            lblBewertung.Text = "Neubewertung:";
            lblBewertung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblIstNeubewertungDaten
            //
            lblIstNeubewertungDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            lblIstNeubewertungDaten.CanGrow = false;
            lblIstNeubewertungDaten.Dpi = 254f;
            lblIstNeubewertungDaten.LocationFloat = new DevExpress.Utils.PointFloat(275f, 420f);
            lblIstNeubewertungDaten.Multiline = true;
            lblIstNeubewertungDaten.Name = "lblIstNeubewertungDaten";
            lblIstNeubewertungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 10, 254f);
            lblIstNeubewertungDaten.SizeF = new System.Drawing.SizeF(1475f, 70f);
            lblIstNeubewertungDaten.StylePriority.UseBorders = false;
            lblIstNeubewertungDaten.StylePriority.UsePadding = false;
            lblIstNeubewertungDaten.StylePriority.UseTextAlignment = false;
            lblIstNeubewertungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblIstNeubewertung
            //
            lblIstNeubewertung.BackColor = System.Drawing.Color.Gainsboro;
            lblIstNeubewertung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            lblIstNeubewertung.CanGrow = false;
            lblIstNeubewertung.Dpi = 254f;
            lblIstNeubewertung.LocationFloat = new DevExpress.Utils.PointFloat(0f, 420.0002f);
            lblIstNeubewertung.Name = "lblIstNeubewertung";
            lblIstNeubewertung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblIstNeubewertung.SizeF = new System.Drawing.SizeF(275f, 70f);
            lblIstNeubewertung.StylePriority.UseBackColor = false;
            lblIstNeubewertung.StylePriority.UseBorders = false;
            lblIstNeubewertung.StylePriority.UseTextAlignment = false;
            lblIstNeubewertung.Text = "ist Neubewertung:";
            lblIstNeubewertung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblGefaehrdungDaten
            //
            lblGefaehrdungDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            lblGefaehrdungDaten.CanGrow = false;
            lblGefaehrdungDaten.Dpi = 254f;
            lblGefaehrdungDaten.LocationFloat = new DevExpress.Utils.PointFloat(274.9995f, 350.0001f);
            lblGefaehrdungDaten.Multiline = true;
            lblGefaehrdungDaten.Name = "lblGefaehrdungDaten";
            lblGefaehrdungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 10, 254f);
            lblGefaehrdungDaten.SizeF = new System.Drawing.SizeF(1475f, 70f);
            lblGefaehrdungDaten.StylePriority.UseBorders = false;
            lblGefaehrdungDaten.StylePriority.UsePadding = false;
            lblGefaehrdungDaten.StylePriority.UseTextAlignment = false;
            lblGefaehrdungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblGefaehrdung
            //
            lblGefaehrdung.BackColor = System.Drawing.Color.Gainsboro;
            lblGefaehrdung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            lblGefaehrdung.CanGrow = false;
            lblGefaehrdung.Dpi = 254f;
            lblGefaehrdung.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777f, 350.0001f);
            lblGefaehrdung.Name = "lblGefaehrdung";
            lblGefaehrdung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblGefaehrdung.SizeF = new System.Drawing.SizeF(275f, 70f);
            lblGefaehrdung.StylePriority.UseBackColor = false;
            lblGefaehrdung.StylePriority.UseBorders = false;
            lblGefaehrdung.StylePriority.UseTextAlignment = false;
            lblGefaehrdung.Text = "Gefährdung:";
            lblGefaehrdung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblBemerkungDaten
            //
            lblBemerkungDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblBemerkungDaten.Dpi = 254f;
            lblBemerkungDaten.LocationFloat = new DevExpress.Utils.PointFloat(274.9999f, 560.0002f);
            lblBemerkungDaten.Multiline = true;
            lblBemerkungDaten.Name = "lblBemerkungDaten";
            lblBemerkungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 10, 254f);
            lblBemerkungDaten.SizeF = new System.Drawing.SizeF(1475f, 70f);
            lblBemerkungDaten.StylePriority.UseBorders = false;
            lblBemerkungDaten.StylePriority.UsePadding = false;
            lblBemerkungDaten.StylePriority.UseTextAlignment = false;
            lblBemerkungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblBemerkung
            //
            lblBemerkung.BackColor = System.Drawing.Color.Gainsboro;
            lblBemerkung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBemerkung.CanGrow = false;
            lblBemerkung.Dpi = 254f;
            lblBemerkung.LocationFloat = new DevExpress.Utils.PointFloat(0f, 560.0002f);
            lblBemerkung.Name = "lblBemerkung";
            lblBemerkung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblBemerkung.SizeF = new System.Drawing.SizeF(275f, 70f);
            lblBemerkung.StylePriority.UseBackColor = false;
            lblBemerkung.StylePriority.UseBorders = false;
            lblBemerkung.StylePriority.UseTextAlignment = false;
            lblBemerkung.Text = "Bemerkung:";
            lblBemerkung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblUrsacheDaten
            //
            lblUrsacheDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            lblUrsacheDaten.Dpi = 254f;
            lblUrsacheDaten.LocationFloat = new DevExpress.Utils.PointFloat(275f, 280.0001f);
            lblUrsacheDaten.Multiline = true;
            lblUrsacheDaten.Name = "lblUrsacheDaten";
            lblUrsacheDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 10, 254f);
            lblUrsacheDaten.SizeF = new System.Drawing.SizeF(1475f, 70f);
            lblUrsacheDaten.StylePriority.UseBorders = false;
            lblUrsacheDaten.StylePriority.UsePadding = false;
            lblUrsacheDaten.StylePriority.UseTextAlignment = false;
            lblUrsacheDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblUrsache
            //
            lblUrsache.BackColor = System.Drawing.Color.Gainsboro;
            lblUrsache.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            lblUrsache.CanGrow = false;
            lblUrsache.Dpi = 254f;
            lblUrsache.LocationFloat = new DevExpress.Utils.PointFloat(0f, 280f);
            lblUrsache.Name = "lblUrsache";
            lblUrsache.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblUrsache.SizeF = new System.Drawing.SizeF(275f, 70f);
            lblUrsache.StylePriority.UseBackColor = false;
            lblUrsache.StylePriority.UseBorders = false;
            lblUrsache.StylePriority.UseTextAlignment = false;
            lblUrsache.Text = "mögliche Ursache:";
            lblUrsache.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblBewertungspunkteDaten
            //
            lblBewertungspunkteDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            lblBewertungspunkteDaten.CanGrow = false;
            lblBewertungspunkteDaten.Dpi = 254f;
            lblBewertungspunkteDaten.LocationFloat = new DevExpress.Utils.PointFloat(275f, 210f);
            lblBewertungspunkteDaten.Name = "lblBewertungspunkteDaten";
            lblBewertungspunkteDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 10, 254f);
            lblBewertungspunkteDaten.SizeF = new System.Drawing.SizeF(1475f, 70f);
            lblBewertungspunkteDaten.StylePriority.UseBorders = false;
            lblBewertungspunkteDaten.StylePriority.UsePadding = false;
            lblBewertungspunkteDaten.StylePriority.UseTextAlignment = false;
            lblBewertungspunkteDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblBewertungspunkte
            //
            lblBewertungspunkte.BackColor = System.Drawing.Color.Gainsboro;
            lblBewertungspunkte.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            lblBewertungspunkte.CanGrow = false;
            lblBewertungspunkte.Dpi = 254f;
            lblBewertungspunkte.LocationFloat = new DevExpress.Utils.PointFloat(0f, 210f);
            lblBewertungspunkte.Name = "lblBewertungspunkte";
            lblBewertungspunkte.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblBewertungspunkte.SizeF = new System.Drawing.SizeF(275f, 70f);
            lblBewertungspunkte.StylePriority.UseBackColor = false;
            lblBewertungspunkte.StylePriority.UseBorders = false;
            lblBewertungspunkte.StylePriority.UseTextAlignment = false;
            lblBewertungspunkte.Text = "Gewichtung:";
            lblBewertungspunkte.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblLageDaten
            //
            lblLageDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            lblLageDaten.Dpi = 254f;
            lblLageDaten.LocationFloat = new DevExpress.Utils.PointFloat(274.9995f, 140f);
            lblLageDaten.Multiline = true;
            lblLageDaten.Name = "lblLageDaten";
            lblLageDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 10, 254f);
            lblLageDaten.SizeF = new System.Drawing.SizeF(1475f, 69.99999f);
            lblLageDaten.StylePriority.UseBorders = false;
            lblLageDaten.StylePriority.UsePadding = false;
            lblLageDaten.StylePriority.UseTextAlignment = false;
            lblLageDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblLage
            //
            lblLage.BackColor = System.Drawing.Color.Gainsboro;
            lblLage.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            lblLage.CanGrow = false;
            lblLage.Dpi = 254f;
            lblLage.LocationFloat = new DevExpress.Utils.PointFloat(0f, 140f);
            lblLage.Name = "lblLage";
            lblLage.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblLage.SizeF = new System.Drawing.SizeF(275f, 70f);
            lblLage.StylePriority.UseBackColor = false;
            lblLage.StylePriority.UseBorders = false;
            lblLage.StylePriority.UseTextAlignment = false;
            lblLage.Text = "Ort:";
            lblLage.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblNummerDaten
            //
            lblNummerDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            lblNummerDaten.CanGrow = false;
            lblNummerDaten.Dpi = 254f;
            lblNummerDaten.LocationFloat = new DevExpress.Utils.PointFloat(275f, 0f);
            lblNummerDaten.Name = "lblNummerDaten";
            lblNummerDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 10, 254f);
            lblNummerDaten.SizeF = new System.Drawing.SizeF(1475f, 70f);
            lblNummerDaten.StylePriority.UseBorders = false;
            lblNummerDaten.StylePriority.UsePadding = false;
            lblNummerDaten.StylePriority.UseTextAlignment = false;
            lblNummerDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblNummer
            //
            lblNummer.BackColor = System.Drawing.Color.Gainsboro;
            lblNummer.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            lblNummer.CanGrow = false;
            lblNummer.Dpi = 254f;
            lblNummer.LocationFloat = new DevExpress.Utils.PointFloat(0f, 0f);
            lblNummer.Name = "lblNummer";
            lblNummer.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblNummer.SizeF = new System.Drawing.SizeF(275f, 70f);
            lblNummer.StylePriority.UseBackColor = false;
            lblNummer.StylePriority.UseBorders = false;
            lblNummer.StylePriority.UsePadding = false;
            lblNummer.StylePriority.UseTextAlignment = false;
            lblNummer.Text = "Nummer:";
            lblNummer.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblArtDaten
            //
            lblArtDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            lblArtDaten.CanGrow = false;
            lblArtDaten.Dpi = 254f;
            lblArtDaten.LocationFloat = new DevExpress.Utils.PointFloat(274.9995f, 70.00001f);
            lblArtDaten.Name = "lblArtDaten";
            lblArtDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 10, 254f);
            lblArtDaten.SizeF = new System.Drawing.SizeF(1475f, 70f);
            lblArtDaten.StylePriority.UseBorders = false;
            lblArtDaten.StylePriority.UsePadding = false;
            lblArtDaten.StylePriority.UseTextAlignment = false;
            lblArtDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // lblArt
            //
            lblArt.BackColor = System.Drawing.Color.Gainsboro;
            lblArt.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            lblArt.CanGrow = false;
            lblArt.Dpi = 254f;
            lblArt.LocationFloat = new DevExpress.Utils.PointFloat(0f, 70.00001f);
            lblArt.Name = "lblArt";
            lblArt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblArt.SizeF = new System.Drawing.SizeF(275f, 70f);
            lblArt.StylePriority.UseBackColor = false;
            lblArt.StylePriority.UseBorders = false;
            lblArt.StylePriority.UseTextAlignment = false;
            lblArt.Text = "Art:";
            lblArt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // TopMargin
            //
            TopMargin.Dpi = 254f;
            TopMargin.HeightF = 71f;
            TopMargin.Name = "TopMargin";
            TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254f);
            TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            //
            // BottomMargin
            //
            BottomMargin.Dpi = 254f;
            BottomMargin.HeightF = 99.00001f;
            BottomMargin.Name = "BottomMargin";
            BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254f);
            BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            //
            // PageHeader
            //
            PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                lblBezeichnerGebaeudeteil, lblBezeichnerGebaeude, lblBezeichnerLiegenschaft,
                lblInspektion, xrPageInfo2, lblAnlagenNr
            });
            PageHeader.Dpi = 254f;
            PageHeader.HeightF = 300f;
            PageHeader.Name = "PageHeader";
            //
            // lblBezeichnerGebaeudeteil
            //
            lblBezeichnerGebaeudeteil.Dpi = 254f;
            lblBezeichnerGebaeudeteil.LocationFloat = new DevExpress.Utils.PointFloat(0.0001614888f, 150f);
            lblBezeichnerGebaeudeteil.Name = "lblBezeichnerGebaeudeteil";
            lblBezeichnerGebaeudeteil.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblBezeichnerGebaeudeteil.SizeF = new System.Drawing.SizeF(1202.312f, 50f);
            lblBezeichnerGebaeudeteil.StylePriority.UseTextAlignment = false;
            lblBezeichnerGebaeudeteil.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            //
            // lblBezeichnerGebaeude
            //
            lblBezeichnerGebaeude.Dpi = 254f;
            lblBezeichnerGebaeude.LocationFloat = new DevExpress.Utils.PointFloat(0.0001614888f, 100f);
            lblBezeichnerGebaeude.Name = "lblBezeichnerGebaeude";
            lblBezeichnerGebaeude.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblBezeichnerGebaeude.SizeF = new System.Drawing.SizeF(1202.312f, 50f);
            lblBezeichnerGebaeude.StylePriority.UseTextAlignment = false;
            lblBezeichnerGebaeude.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            //
            // lblBezeichnerLiegenschaft
            //
            lblBezeichnerLiegenschaft.Dpi = 254f;
            lblBezeichnerLiegenschaft.LocationFloat = new DevExpress.Utils.PointFloat(8.074442e-05f, 50.00002f);
            lblBezeichnerLiegenschaft.Name = "lblBezeichnerLiegenschaft";
            lblBezeichnerLiegenschaft.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblBezeichnerLiegenschaft.SizeF = new System.Drawing.SizeF(1202.312f, 50f);
            lblBezeichnerLiegenschaft.StylePriority.UseTextAlignment = false;
            lblBezeichnerLiegenschaft.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            //
            // lblInspektion
            //
            lblInspektion.Dpi = 254f;
            lblInspektion.LocationFloat = new DevExpress.Utils.PointFloat(0.0001614888f, 200f);
            lblInspektion.Name = "lblInspektion";
            lblInspektion.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblInspektion.SizeF = new System.Drawing.SizeF(1202.312f, 50f);
            lblInspektion.StylePriority.UseTextAlignment = false;
            lblInspektion.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            //
            // xrPageInfo2
            //
            xrPageInfo2.Dpi = 254f;
            xrPageInfo2.Font = new DevExpress.Drawing.DXFont("Arial", 8f);
            xrPageInfo2.ForeColor = System.Drawing.Color.DimGray;
            xrPageInfo2.Format = "{0:d. MMMM yyyy   HH:mm}";
            xrPageInfo2.LocationFloat = new DevExpress.Utils.PointFloat(1202.312f, 0f);
            xrPageInfo2.Name = "xrPageInfo2";
            xrPageInfo2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            xrPageInfo2.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            xrPageInfo2.SizeF = new System.Drawing.SizeF(547.6875f, 50.27083f);
            xrPageInfo2.StylePriority.UseFont = false;
            xrPageInfo2.StylePriority.UseForeColor = false;
            xrPageInfo2.StylePriority.UseTextAlignment = false;
            xrPageInfo2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            //
            // lblAnlagenNr
            //
            lblAnlagenNr.CanGrow = false;
            lblAnlagenNr.Dpi = 254f;
            lblAnlagenNr.Font = new DevExpress.Drawing.DXFont("Arial", 9.75f, DevExpress.Drawing.DXFontStyle.Regular, DevExpress.Drawing.DXGraphicsUnit.Point, new DevExpress.Drawing.DXFontAdditionalProperty[] {
                new DevExpress.Drawing.DXFontAdditionalProperty("GdiCharSet", (byte)0)
            });
            lblAnlagenNr.LocationFloat = new DevExpress.Utils.PointFloat(0f, 0f);
            lblAnlagenNr.Multiline = true;
            lblAnlagenNr.Name = "lblAnlagenNr";
            lblAnlagenNr.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            lblAnlagenNr.SizeF = new System.Drawing.SizeF(1202.312f, 50f);
            lblAnlagenNr.StylePriority.UseFont = false;
            //
            // PageFooter
            //
            PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                xrPageInfo1
            });
            PageFooter.Dpi = 254f;
            PageFooter.HeightF = 75f;
            PageFooter.Name = "PageFooter";
            //
            // xrPageInfo1
            //
            xrPageInfo1.Dpi = 254f;
            xrPageInfo1.Font = new DevExpress.Drawing.DXFont("Arial", 8.25f, DevExpress.Drawing.DXFontStyle.Regular, DevExpress.Drawing.DXGraphicsUnit.Point, new DevExpress.Drawing.DXFontAdditionalProperty[] {
                new DevExpress.Drawing.DXFontAdditionalProperty("GdiCharSet", (byte)0)
            });
            xrPageInfo1.Format = "Seite {0} von {1}";
            xrPageInfo1.LocationFloat = new DevExpress.Utils.PointFloat(675f, 0f);
            xrPageInfo1.Name = "xrPageInfo1";
            xrPageInfo1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
            xrPageInfo1.SizeF = new System.Drawing.SizeF(250f, 50f);
            xrPageInfo1.StylePriority.UseFont = false;
            xrPageInfo1.StylePriority.UseTextAlignment = false;
            xrPageInfo1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            //
            // RUEV_Auffaelligkeiten
            //
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
                Detail, TopMargin, BottomMargin, PageHeader, PageFooter
            });
            Dpi = 254f;
            Font = new DevExpress.Drawing.DXFont("Arial", 8.25f, DevExpress.Drawing.DXFontStyle.Regular, DevExpress.Drawing.DXGraphicsUnit.Point, new DevExpress.Drawing.DXFontAdditionalProperty[] {
                new DevExpress.Drawing.DXFontAdditionalProperty("GdiCharSet", (byte)0)
            });
            Margins = new DevExpress.Drawing.DXMargins(249f, 99f, 71f, 99f);
            Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 10, 254f);
            PageHeight = 2969;
            PageWidth = 2101;
            PaperKind = System.Drawing.Printing.PaperKind.A4;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            SnapGridSize = 31.75f;
            Version = "12.2";
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }

        #endregion
    }
}
