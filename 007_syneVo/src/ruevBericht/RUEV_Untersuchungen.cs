/*
 * Builds a printable A4 report of the examinations that belong to one inspection. The constructor
 * fills the page header from location identifiers and the inspection text. It binds the detail
 * labels to columns of the given DataSet and adds a string parameter id_inspektion, which the
 * report filter compares with each row's id_inspektion column. InitializeComponent must run first
 * because it creates the labels the constructor writes to. Before printing, the two deadline and
 * completion fields are reformatted as dates, and a size change of the description value rebuilds
 * the document.
 */
namespace ruevBericht
{
    using DevExpress.XtraReports.UI;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Printing;

    public class RUEV_Untersuchungen : XtraReport
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo1;
        private DevExpress.XtraReports.UI.XRLabel lblArtUntersuchung;
        private DevExpress.XtraReports.UI.XRLabel lblDurchfuehrungDurch;
        private DevExpress.XtraReports.UI.XRLabel lblDurchfuehrungBis;
        private DevExpress.XtraReports.UI.XRLabel lblErledigtAm;
        private DevExpress.XtraReports.UI.XRLabel lblBeschreibung;
        private DevExpress.XtraReports.UI.XRLabel lblArtUntersuchungDaten;
        private DevExpress.XtraReports.UI.XRLabel lblBeschreibungDaten;
        private DevExpress.XtraReports.UI.XRLabel lblErledigtAmDaten;
        private DevExpress.XtraReports.UI.XRLabel lblDurchfuehrungBisDaten;
        private DevExpress.XtraReports.UI.XRLabel lblDurchfuehrungDurchDaten;
        private XRPageInfo xrPageInfo2;
        private XRLabel lblBemerkungDaten;
        private XRLabel lblBemerkung;
        private XRLabel lblBezeichnerGebaeude;
        private XRLabel lblInspektion;
        private XRLabel lblAnlagenNr;
        private XRLabel lblBezeichnerLiegenschaft;
        private XRLabel lblBezeichnerGebaeudeteil;

        public RUEV_Untersuchungen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// lageBezeichner is read from index 1 onward, and a missing entry prints "-". For example,
        /// a two-element array shows [1] as Liegenschaft and "-" for both building and building
        /// part. A null array throws at the first Length check.
        /// </summary>
        public RUEV_Untersuchungen(string[] lageBezeichner, string inspektionsDatum, string inspektionsArt, string art, DataSet dataSet, string parameterWert)
        {
            InitializeComponent();

            lblAnlagenNr.Text = art;
            lblBezeichnerLiegenschaft.Text = lageBezeichner.Length > 1 ? lageBezeichner[1] : "-";
            lblBezeichnerGebaeude.Text = lageBezeichner.Length > 2 ? lageBezeichner[2] : "-";
            lblBezeichnerGebaeudeteil.Text = lageBezeichner.Length > 3 ? lageBezeichner[3] : "-";
            // Joins date and kind into one header line, for example "<inspektionsDatum> -
            // <inspektionsArt>".
            lblInspektion.Text = string.Format("{0} - {1}",inspektionsDatum, inspektionsArt);

            // Diesem InformationReport, und damit allen Kindern, die Datenbasis mitgeben
            this.DataSource = dataSet;

            //fügt dem Bericht die übergebenen Parameter hinzu
            ////zurzeit nur die ID der Inspektion übergeben !
            DevExpress.XtraReports.Parameters.Parameter parameter = new DevExpress.XtraReports.Parameters.Parameter();
            // This name must match "Parameters.id_inspektion" in the FilterString below, or the
            // filter cannot resolve the parameter.
            parameter.Name = "id_inspektion";
            parameter.Type = Type.GetType("System.String");
            parameter.Value = parameterWert;
            this.Parameters.Add(parameter);

            // Stellt den Parameter als sicher, wenn der Benutzer den
            // Bericht vor der Vorschau aus dem Code für den Parameter festlegt
            this.RequestParameters = false;

            // Definiert den Filter auf die übergebene Inspektion
            this.FilterString = "[id_inspektion] = [Parameters.id_inspektion]";

            // Each field name is a DataSet column, and the label shows its raw value until a
            // BeforePrint handler rewrites it.
            lblArtUntersuchungDaten.DataBindings.Add("Text", dataSet, "art");
            lblDurchfuehrungDurchDaten.DataBindings.Add("Text", dataSet, "durchfuehrung_durch");
            lblDurchfuehrungBisDaten.DataBindings.Add("Text", dataSet, "durchfuehrung_bis");
            lblErledigtAmDaten.DataBindings.Add("Text", dataSet, "erledigt_am");
            lblBeschreibungDaten.DataBindings.Add("Text", dataSet, "beschreibung");
            lblBemerkungDaten.DataBindings.Add("Text", dataSet, "bemerkung");
        }

        #region Event-Handler
        private void DatumsFeldFormatieren_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DateTime datum;
            // Parses with the current culture. Text that is not a date stays unchanged, while a
            // parsable value is printed as a short date with no time part.
            if (DateTime.TryParse(((DevExpress.XtraReports.UI.XRLabel)sender).Text, out datum))
            {
                   ((DevExpress.XtraReports.UI.XRLabel)sender).Text = string.Format("{0:d}", datum);
            }
        }


        #endregion

        /// <summary>
        /// The caption beside the description value gets left, top and bottom borders, and
        /// CreateDocument then regenerates the pages.
        /// </summary>
        private void lblBeschreibungDaten_SizeChanged(object sender, ChangeEventArgs e)
        {
            lblBeschreibung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            CreateDocument();
        }

        #region Designer generated code

        /// <summary>
        /// Disposes the component container only on an explicit Dispose, not from a finalizer, then
        /// the base report.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Units are tenths of a millimetre at Dpi 254. Detail rows are 70 high (7 mm) at y 0 to
        /// 350, with captions 300 wide and values 1450 wide from x 300. A row therefore spans 1750
        /// of the 1753 left between the 249 and 99 margins of the 2101-wide page. Header lines
        /// stack in 50-unit steps from y 0 to 200.
        /// </summary>
        private void InitializeComponent()
        {
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.lblBemerkungDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblBemerkung = new DevExpress.XtraReports.UI.XRLabel();
            this.lblBeschreibungDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblErledigtAmDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDurchfuehrungBisDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDurchfuehrungDurchDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblArtUntersuchungDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblBeschreibung = new DevExpress.XtraReports.UI.XRLabel();
            this.lblErledigtAm = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDurchfuehrungBis = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDurchfuehrungDurch = new DevExpress.XtraReports.UI.XRLabel();
            this.lblArtUntersuchung = new DevExpress.XtraReports.UI.XRLabel();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.lblBezeichnerGebaeude = new DevExpress.XtraReports.UI.XRLabel();
            this.lblInspektion = new DevExpress.XtraReports.UI.XRLabel();
            this.lblAnlagenNr = new DevExpress.XtraReports.UI.XRLabel();
            this.lblBezeichnerLiegenschaft = new DevExpress.XtraReports.UI.XRLabel();
            this.xrPageInfo2 = new DevExpress.XtraReports.UI.XRPageInfo();
            PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.xrPageInfo1 = new DevExpress.XtraReports.UI.XRPageInfo();
            this.lblBezeichnerGebaeudeteil = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblBemerkungDaten,
            this.lblBemerkung,
            this.lblBeschreibungDaten,
            this.lblErledigtAmDaten,
            this.lblDurchfuehrungBisDaten,
            this.lblDurchfuehrungDurchDaten,
            this.lblArtUntersuchungDaten,
            this.lblBeschreibung,
            this.lblErledigtAm,
            this.lblDurchfuehrungBis,
            this.lblDurchfuehrungDurch,
            this.lblArtUntersuchung});
            this.Detail.Dpi = 254F;
            this.Detail.HeightF = 470F;
            this.Detail.KeepTogether = true;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblBemerkungDaten
            // 
            this.lblBemerkungDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblBemerkungDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblBemerkungDaten.Dpi = 254F;
            this.lblBemerkungDaten.LocationFloat = new DevExpress.Utils.PointFloat(299.9999F, 350F);
            this.lblBemerkungDaten.Multiline = true;
            this.lblBemerkungDaten.Name = "lblBemerkungDaten";
            this.lblBemerkungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBemerkungDaten.SizeF = new System.Drawing.SizeF(1450F, 70F);
            this.lblBemerkungDaten.StylePriority.UseBackColor = false;
            this.lblBemerkungDaten.StylePriority.UseBorders = false;
            this.lblBemerkungDaten.StylePriority.UseTextAlignment = false;
            this.lblBemerkungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBemerkung
            // 
            this.lblBemerkung.BackColor = System.Drawing.Color.Gainsboro;
            this.lblBemerkung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.lblBemerkung.Dpi = 254F;
            this.lblBemerkung.LocationFloat = new DevExpress.Utils.PointFloat(0F, 350F);
            this.lblBemerkung.Name = "lblBemerkung";
            this.lblBemerkung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBemerkung.SizeF = new System.Drawing.SizeF(300F, 70F);
            this.lblBemerkung.StylePriority.UseBackColor = false;
            this.lblBemerkung.StylePriority.UseBorders = false;
            this.lblBemerkung.StylePriority.UseTextAlignment = false;
            this.lblBemerkung.Text = "Bemerkung:";
            this.lblBemerkung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBeschreibungDaten
            // 
            this.lblBeschreibungDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblBeschreibungDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblBeschreibungDaten.Dpi = 254F;
            this.lblBeschreibungDaten.LocationFloat = new DevExpress.Utils.PointFloat(299.9999F, 70.00001F);
            this.lblBeschreibungDaten.Multiline = true;
            this.lblBeschreibungDaten.Name = "lblBeschreibungDaten";
            this.lblBeschreibungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBeschreibungDaten.SizeF = new System.Drawing.SizeF(1450F, 70F);
            this.lblBeschreibungDaten.StylePriority.UseBackColor = false;
            this.lblBeschreibungDaten.StylePriority.UseBorders = false;
            this.lblBeschreibungDaten.StylePriority.UseTextAlignment = false;
            this.lblBeschreibungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.lblBeschreibungDaten.SizeChanged += new DevExpress.XtraReports.UI.ChangeEventHandler(this.lblBeschreibungDaten_SizeChanged);
            // 
            // lblErledigtAmDaten
            // 
            this.lblErledigtAmDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblErledigtAmDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblErledigtAmDaten.CanGrow = false;
            this.lblErledigtAmDaten.Dpi = 254F;
            this.lblErledigtAmDaten.LocationFloat = new DevExpress.Utils.PointFloat(299.9999F, 280F);
            this.lblErledigtAmDaten.Name = "lblErledigtAmDaten";
            this.lblErledigtAmDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblErledigtAmDaten.SizeF = new System.Drawing.SizeF(1450F, 70F);
            this.lblErledigtAmDaten.StylePriority.UseBackColor = false;
            this.lblErledigtAmDaten.StylePriority.UseBorders = false;
            this.lblErledigtAmDaten.StylePriority.UseTextAlignment = false;
            this.lblErledigtAmDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.lblErledigtAmDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.DatumsFeldFormatieren_BeforePrint);
            // 
            // lblDurchfuehrungBisDaten
            // 
            this.lblDurchfuehrungBisDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblDurchfuehrungBisDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblDurchfuehrungBisDaten.CanGrow = false;
            this.lblDurchfuehrungBisDaten.Dpi = 254F;
            this.lblDurchfuehrungBisDaten.LocationFloat = new DevExpress.Utils.PointFloat(299.9999F, 210F);
            this.lblDurchfuehrungBisDaten.Name = "lblDurchfuehrungBisDaten";
            this.lblDurchfuehrungBisDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDurchfuehrungBisDaten.SizeF = new System.Drawing.SizeF(1450F, 70F);
            this.lblDurchfuehrungBisDaten.StylePriority.UseBackColor = false;
            this.lblDurchfuehrungBisDaten.StylePriority.UseBorders = false;
            this.lblDurchfuehrungBisDaten.StylePriority.UseTextAlignment = false;
            this.lblDurchfuehrungBisDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.lblDurchfuehrungBisDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.DatumsFeldFormatieren_BeforePrint);
            // 
            // lblDurchfuehrungDurchDaten
            // 
            this.lblDurchfuehrungDurchDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblDurchfuehrungDurchDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblDurchfuehrungDurchDaten.CanGrow = false;
            this.lblDurchfuehrungDurchDaten.Dpi = 254F;
            this.lblDurchfuehrungDurchDaten.LocationFloat = new DevExpress.Utils.PointFloat(299.9999F, 140F);
            this.lblDurchfuehrungDurchDaten.Name = "lblDurchfuehrungDurchDaten";
            this.lblDurchfuehrungDurchDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDurchfuehrungDurchDaten.SizeF = new System.Drawing.SizeF(1450F, 70F);
            this.lblDurchfuehrungDurchDaten.StylePriority.UseBackColor = false;
            this.lblDurchfuehrungDurchDaten.StylePriority.UseBorders = false;
            this.lblDurchfuehrungDurchDaten.StylePriority.UseTextAlignment = false;
            this.lblDurchfuehrungDurchDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblArtUntersuchungDaten
            // 
            this.lblArtUntersuchungDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblArtUntersuchungDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblArtUntersuchungDaten.CanGrow = false;
            this.lblArtUntersuchungDaten.Dpi = 254F;
            this.lblArtUntersuchungDaten.LocationFloat = new DevExpress.Utils.PointFloat(300F, 0F);
            this.lblArtUntersuchungDaten.Name = "lblArtUntersuchungDaten";
            this.lblArtUntersuchungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblArtUntersuchungDaten.SizeF = new System.Drawing.SizeF(1450F, 70F);
            this.lblArtUntersuchungDaten.StylePriority.UseBackColor = false;
            this.lblArtUntersuchungDaten.StylePriority.UseBorders = false;
            this.lblArtUntersuchungDaten.StylePriority.UseTextAlignment = false;
            this.lblArtUntersuchungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBeschreibung
            // 
            this.lblBeschreibung.BackColor = System.Drawing.Color.Gainsboro;
            this.lblBeschreibung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblBeschreibung.Dpi = 254F;
            this.lblBeschreibung.LocationFloat = new DevExpress.Utils.PointFloat(0F, 70.00001F);
            this.lblBeschreibung.Name = "lblBeschreibung";
            this.lblBeschreibung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBeschreibung.SizeF = new System.Drawing.SizeF(300F, 70F);
            this.lblBeschreibung.StylePriority.UseBackColor = false;
            this.lblBeschreibung.StylePriority.UseBorders = false;
            this.lblBeschreibung.StylePriority.UseTextAlignment = false;
            this.lblBeschreibung.Text = "Beschreibung:";
            this.lblBeschreibung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblErledigtAm
            // 
            this.lblErledigtAm.BackColor = System.Drawing.Color.Gainsboro;
            this.lblErledigtAm.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblErledigtAm.Dpi = 254F;
            this.lblErledigtAm.LocationFloat = new DevExpress.Utils.PointFloat(0F, 280F);
            this.lblErledigtAm.Name = "lblErledigtAm";
            this.lblErledigtAm.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblErledigtAm.SizeF = new System.Drawing.SizeF(300F, 70F);
            this.lblErledigtAm.StylePriority.UseBackColor = false;
            this.lblErledigtAm.StylePriority.UseBorders = false;
            this.lblErledigtAm.StylePriority.UseTextAlignment = false;
            this.lblErledigtAm.Text = "erledigt am:";
            this.lblErledigtAm.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblDurchfuehrungBis
            // 
            this.lblDurchfuehrungBis.BackColor = System.Drawing.Color.Gainsboro;
            this.lblDurchfuehrungBis.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblDurchfuehrungBis.Dpi = 254F;
            this.lblDurchfuehrungBis.LocationFloat = new DevExpress.Utils.PointFloat(0F, 210F);
            this.lblDurchfuehrungBis.Name = "lblDurchfuehrungBis";
            this.lblDurchfuehrungBis.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDurchfuehrungBis.SizeF = new System.Drawing.SizeF(300F, 70F);
            this.lblDurchfuehrungBis.StylePriority.UseBackColor = false;
            this.lblDurchfuehrungBis.StylePriority.UseBorders = false;
            this.lblDurchfuehrungBis.StylePriority.UseTextAlignment = false;
            this.lblDurchfuehrungBis.Text = "Durchführung bis:";
            this.lblDurchfuehrungBis.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblDurchfuehrungDurch
            // 
            this.lblDurchfuehrungDurch.BackColor = System.Drawing.Color.Gainsboro;
            this.lblDurchfuehrungDurch.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblDurchfuehrungDurch.Dpi = 254F;
            this.lblDurchfuehrungDurch.LocationFloat = new DevExpress.Utils.PointFloat(0F, 140F);
            this.lblDurchfuehrungDurch.Name = "lblDurchfuehrungDurch";
            this.lblDurchfuehrungDurch.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDurchfuehrungDurch.SizeF = new System.Drawing.SizeF(300F, 70F);
            this.lblDurchfuehrungDurch.StylePriority.UseBackColor = false;
            this.lblDurchfuehrungDurch.StylePriority.UseBorders = false;
            this.lblDurchfuehrungDurch.StylePriority.UseTextAlignment = false;
            this.lblDurchfuehrungDurch.Text = "Durchführung durch:";
            this.lblDurchfuehrungDurch.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblArtUntersuchung
            // 
            this.lblArtUntersuchung.BackColor = System.Drawing.Color.Gainsboro;
            this.lblArtUntersuchung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblArtUntersuchung.Dpi = 254F;
            this.lblArtUntersuchung.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.lblArtUntersuchung.Name = "lblArtUntersuchung";
            this.lblArtUntersuchung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblArtUntersuchung.SizeF = new System.Drawing.SizeF(300F, 70F);
            this.lblArtUntersuchung.StylePriority.UseBackColor = false;
            this.lblArtUntersuchung.StylePriority.UseBorders = false;
            this.lblArtUntersuchung.StylePriority.UseTextAlignment = false;
            this.lblArtUntersuchung.Text = "Art der Untersuchung:";
            this.lblArtUntersuchung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 254F;
            this.TopMargin.HeightF = 71F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 254F;
            this.BottomMargin.HeightF = 99F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // PageHeader
            // 
            PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblBezeichnerGebaeudeteil,
            this.lblBezeichnerGebaeude,
            this.lblInspektion,
            this.lblAnlagenNr,
            this.lblBezeichnerLiegenschaft,
            this.xrPageInfo2});
            PageHeader.Dpi = 254F;
            PageHeader.HeightF = 300F;
            PageHeader.Name = "PageHeader";
            // 
            // lblBezeichnerGebaeude
            // 
            this.lblBezeichnerGebaeude.Dpi = 254F;
            this.lblBezeichnerGebaeude.LocationFloat = new DevExpress.Utils.PointFloat(0F, 100F);
            this.lblBezeichnerGebaeude.Name = "lblBezeichnerGebaeude";
            this.lblBezeichnerGebaeude.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBezeichnerGebaeude.SizeF = new System.Drawing.SizeF(1202.312F, 50F);
            this.lblBezeichnerGebaeude.StylePriority.UseTextAlignment = false;
            this.lblBezeichnerGebaeude.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // lblInspektion
            // 
            this.lblInspektion.Dpi = 254F;
            this.lblInspektion.LocationFloat = new DevExpress.Utils.PointFloat(8.074442E-05F, 200F);
            this.lblInspektion.Name = "lblInspektion";
            this.lblInspektion.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblInspektion.SizeF = new System.Drawing.SizeF(1202.312F, 50F);
            this.lblInspektion.StylePriority.UseTextAlignment = false;
            this.lblInspektion.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // lblAnlagenNr
            // 
            this.lblAnlagenNr.CanGrow = false;
            this.lblAnlagenNr.Dpi = 254F;
            this.lblAnlagenNr.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F, DevExpress.Drawing.DXFontStyle.Regular, DevExpress.Drawing.DXGraphicsUnit.Point, new DevExpress.Drawing.DXFontAdditionalProperty[] {
            new DevExpress.Drawing.DXFontAdditionalProperty("GdiCharSet", ((byte)(0)))});
            this.lblAnlagenNr.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.lblAnlagenNr.Multiline = true;
            this.lblAnlagenNr.Name = "lblAnlagenNr";
            this.lblAnlagenNr.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAnlagenNr.SizeF = new System.Drawing.SizeF(1202.312F, 50F);
            this.lblAnlagenNr.StylePriority.UseFont = false;
            // 
            // lblBezeichnerLiegenschaft
            // 
            this.lblBezeichnerLiegenschaft.Dpi = 254F;
            this.lblBezeichnerLiegenschaft.LocationFloat = new DevExpress.Utils.PointFloat(0F, 50.00002F);
            this.lblBezeichnerLiegenschaft.Name = "lblBezeichnerLiegenschaft";
            this.lblBezeichnerLiegenschaft.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBezeichnerLiegenschaft.SizeF = new System.Drawing.SizeF(1202.312F, 50F);
            this.lblBezeichnerLiegenschaft.StylePriority.UseTextAlignment = false;
            this.lblBezeichnerLiegenschaft.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrPageInfo2
            // 
            this.xrPageInfo2.Dpi = 254F;
            this.xrPageInfo2.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.xrPageInfo2.ForeColor = System.Drawing.Color.DimGray;
            this.xrPageInfo2.Format = "{0:d. MMMM yyyy   HH:mm}";
            this.xrPageInfo2.LocationFloat = new DevExpress.Utils.PointFloat(1202.312F, 0F);
            this.xrPageInfo2.Name = "xrPageInfo2";
            this.xrPageInfo2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrPageInfo2.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            this.xrPageInfo2.SizeF = new System.Drawing.SizeF(547.6875F, 50.27083F);
            this.xrPageInfo2.StylePriority.UseFont = false;
            this.xrPageInfo2.StylePriority.UseForeColor = false;
            this.xrPageInfo2.StylePriority.UseTextAlignment = false;
            this.xrPageInfo2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // PageFooter
            // 
            PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPageInfo1});
            PageFooter.Dpi = 254F;
            PageFooter.HeightF = 75F;
            PageFooter.Name = "PageFooter";
            // 
            // xrPageInfo1
            // 
            this.xrPageInfo1.Dpi = 254F;
            this.xrPageInfo1.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Regular, DevExpress.Drawing.DXGraphicsUnit.Point, new DevExpress.Drawing.DXFontAdditionalProperty[] {
            new DevExpress.Drawing.DXFontAdditionalProperty("GdiCharSet", ((byte)(0)))});
            this.xrPageInfo1.Format = "Seite {0} von {1}";
            this.xrPageInfo1.LocationFloat = new DevExpress.Utils.PointFloat(675F, 0F);
            this.xrPageInfo1.Name = "xrPageInfo1";
            this.xrPageInfo1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrPageInfo1.SizeF = new System.Drawing.SizeF(250F, 50F);
            this.xrPageInfo1.StylePriority.UseFont = false;
            this.xrPageInfo1.StylePriority.UseTextAlignment = false;
            this.xrPageInfo1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // lblBezeichnerGebaeudeteil
            // 
            this.lblBezeichnerGebaeudeteil.Dpi = 254F;
            this.lblBezeichnerGebaeudeteil.LocationFloat = new DevExpress.Utils.PointFloat(0F, 150F);
            this.lblBezeichnerGebaeudeteil.Name = "lblBezeichnerGebaeudeteil";
            this.lblBezeichnerGebaeudeteil.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBezeichnerGebaeudeteil.SizeF = new System.Drawing.SizeF(1202.312F, 50F);
            this.lblBezeichnerGebaeudeteil.StylePriority.UseTextAlignment = false;
            this.lblBezeichnerGebaeudeteil.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // RUEV_Untersuchungen
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            Detail,
            TopMargin,
            BottomMargin,
            PageHeader,
            PageFooter});
            this.Dpi = 254F;
            this.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Regular, DevExpress.Drawing.DXGraphicsUnit.Point, new DevExpress.Drawing.DXFontAdditionalProperty[] {
            new DevExpress.Drawing.DXFontAdditionalProperty("GdiCharSet", ((byte)(0)))});
            this.Margins = new DevExpress.Drawing.DXMargins(249F, 99F, 71F, 99F);
            this.PageHeight = 2969;
            this.PageWidth = 2101;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.SnapGridSize = 31.75F;
            this.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.Version = "10.1";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
    }
}
