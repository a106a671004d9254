/*
 * Prints a DevExpress report of measures for one inspection. The page header shows location and
 * inspection labels, and the detail band repeats for each data row that passes the filter, showing
 * ten caption/value pairs. The full constructor sets the header texts, the data source, an
 * inspection-id parameter with a matching filter, and the column bindings. Two BeforePrint
 * handlers attached in InitializeComponent reformat the cost and date values just before each
 * label is printed. The parameterless constructor only builds the layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraReports.UI;

namespace ruevBericht
{
    public class RUEV_Massnahmen : DevExpress.XtraReports.UI.XtraReport
    {
        #region Property -----------------------------------------------------------------------

        /// <summary>
        /// Benötigt für den Designer
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion --------------------------------------------------------------------------------

        #region Konstruktor -----------------------------------------------------------------------


        /// <summary>
        /// Öffentlicher Standardkonstruktor, wird für den Vorschau-designer benötigt.
        /// </summary>
        public RUEV_Massnahmen()
        {
            // Only builds the layout, so the header labels stay empty and no data source,
            // parameter or filter is set.
            InitializeComponent();
        }

        /// <summary>
        /// Öffentlicher Konstruktor 
        /// </summary>
        /// <param name="lageBezeichner">Bezeichner der Lage (Liegenschaft, Gebäude, Gebäudeteil ab Index 1)</param>
        /// <param name="inspektionsDatum">Datum der Inspektion</param>
        /// <param name="inspektionsArt">Art der Inspektion</param>
        /// <param name="art">Text für die erste Kopfzeile</param>
        /// <param name="dataSet">Datenquelle des Berichts</param>
        /// <param name="parameterWert">Id der Inspektion, nach der gefiltert wird</param>
        public RUEV_Massnahmen(string[] lageBezeichner, string inspektionsDatum, string inspektionsArt, string art, System.Data.DataSet dataSet,string parameterWert)
        {
            // Must run first because it creates every label that the following lines assign to;
            // otherwise those fields are still null.
            InitializeComponent();

            //Daten im Header befüllen
            this.lblAnlagenNr.Text = art;
            // Index 0 is skipped and missing entries print "-". For example, an array of length 2
            // fills only the Liegenschaft label, and Gebäude and Gebäudeteil show "-". A null
            // array throws at this line.
            this.lblBezeichnerLiegenschaft.Text = lageBezeichner.Length > 1 ? lageBezeichner[1]: "-";
            this.lblBezeichnerGebaeude.Text = lageBezeichner.Length > 2 ? lageBezeichner[2] : "-";
            this.lblBezeichnerGebaeudeteil.Text = lageBezeichner.Length > 3 ? lageBezeichner[3] : "-";
            this.lblInspektion.Text = string.Format("{0} - {1}", inspektionsDatum, inspektionsArt);

            this.DataSource = dataSet;

            // The filter compares each row's id_inspektion column with this string parameter.
            // Setting RequestParameters to false keeps the viewer from asking the user for the
            // value.
            DevExpress.XtraReports.Parameters.Parameter parameter = new DevExpress.XtraReports.Parameters.Parameter();
            parameter.Name = "id_inspektion";
            parameter.Type = Type.GetType("System.String");
            parameter.Value = parameterWert;
            this.Parameters.Add(parameter);
            this.RequestParameters = false;
            this.FilterString = "[id_inspektion] = [Parameters.id_inspektion]";

            // Each data label's Text is bound to a column by name, so every column name here must
            // exist in the supplied data set.
            lblNummerAuffaelligkeitDaten.DataBindings.Add("Text", dataSet, "nummer");
            lblArtAuffaelligkeitDaten.DataBindings.Add("Text", dataSet, "auffaelligkeit_art");
            lblArtMassnahmeDaten.DataBindings.Add("Text", dataSet, "massnahme_art");
            lblBeschreibungDaten.DataBindings.Add("Text", dataSet, "beschreibung");
            lblKostenGeschaetztDaten.DataBindings.Add("Text", dataSet, "kosten_geschaetzt");
            lblVeranlasstDurchDaten.DataBindings.Add("Text", dataSet, "veranlassung_durch");
            lblDurchfuehrungBisDaten.DataBindings.Add("Text", dataSet, "durchfuehrung_bis");
            lblDurchfuehrungDurchDaten.DataBindings.Add("Text", dataSet, "durchfuehrung_durch");
            lblErledigtAmDaten.DataBindings.Add("Text", dataSet, "erledigt_am");
            lblBemerkungDaten.DataBindings.Add("Text", dataSet, "bemerkung");
        }

        /// <summary>
        /// Zahlen werden nur als Euro angezeit
        /// </summary>
        private void WaehrungsFeldFormatieren_BeforePrint(object sender, CancelEventArgs e)
        {
            // This handler is shared through the sender. Only text that parses as a whole Int32 is
            // reformatted as currency with no decimals in the current culture, so "1500" becomes
            // "1.500 €" under a German culture. Text such as "1500,50", an empty value or an
            // out-of-range number stays as it is.
            int actualValue;
            if (Int32.TryParse(((XRLabel)sender).Text, out actualValue))
            {
                ((XRLabel)sender).Text = String.Format("{0:C0}", actualValue);
            }
        }

        /// <summary>
        /// Datums-Felder werden als Datum angezeit
        /// </summary>
        private void DatumsFeldFormatieren_BeforePrint(object sender, CancelEventArgs e)
        {
            // Parsing uses the current culture. On success the short date pattern is printed and
            // any time part is dropped. Text that does not parse, such as an empty value, stays
            // unchanged.
            DateTime actualValue;
            if (DateTime.TryParse(((XRLabel)sender).Text, out actualValue))
            {
                ((XRLabel)sender).Text = String.Format("{0:d}", actualValue);
            }
        }


        /// <summary>
        /// Alle ausgrössten Resourcen der Klasse freigeben
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose, not from a finalizer. The base
            // report always releases its bands and controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion ---------------------------------------------------------------------

        #region Methoden (Designer generiert, nicht ändern) ----------------------------

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.lblNummerAuffaelligkeitDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblNummerAuffaelligkeit = new DevExpress.XtraReports.UI.XRLabel();
            this.lblVeranlasstDurchDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblArtMassnahmeDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblArtAuffaelligkeitDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblVeranlasstDurch = new DevExpress.XtraReports.UI.XRLabel();
            this.lblArtMassnahme = new DevExpress.XtraReports.UI.XRLabel();
            this.lblArtAuffaelligkeit = new DevExpress.XtraReports.UI.XRLabel();
            this.lblBeschreibung = new DevExpress.XtraReports.UI.XRLabel();
            this.lblBeschreibungDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblKostenGeschaetzt = new DevExpress.XtraReports.UI.XRLabel();
            this.lblKostenGeschaetztDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDurchfuehrungBis = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDurchfuehrungBisDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDurchfuehrungDurch = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDurchfuehrungDurchDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblErledigtAm = new DevExpress.XtraReports.UI.XRLabel();
            this.lblErledigtAmDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblBemerkung = new DevExpress.XtraReports.UI.XRLabel();
            this.lblBemerkungDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.lblBezeichnerGebaeude = new DevExpress.XtraReports.UI.XRLabel();
            this.lblInspektion = new DevExpress.XtraReports.UI.XRLabel();
            this.lblAnlagenNr = new DevExpress.XtraReports.UI.XRLabel();
            this.lblBezeichnerLiegenschaft = new DevExpress.XtraReports.UI.XRLabel();
            this.xrPageInfo2 = new DevExpress.XtraReports.UI.XRPageInfo();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.xrPageInfo1 = new DevExpress.XtraReports.UI.XRPageInfo();
            this.lblBezeichnerGebaeudeteil = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblNummerAuffaelligkeitDaten,
            this.lblNummerAuffaelligkeit,
            this.lblVeranlasstDurchDaten,
            this.lblArtMassnahmeDaten,
            this.lblArtAuffaelligkeitDaten,
            this.lblVeranlasstDurch,
            this.lblArtMassnahme,
            this.lblArtAuffaelligkeit,
            this.lblBeschreibung,
            this.lblBeschreibungDaten,
            this.lblKostenGeschaetzt,
            this.lblKostenGeschaetztDaten,
            this.lblDurchfuehrungBis,
            this.lblDurchfuehrungBisDaten,
            this.lblDurchfuehrungDurch,
            this.lblDurchfuehrungDurchDaten,
            this.lblErledigtAm,
            this.lblErledigtAmDaten,
            this.lblBemerkung,
            this.lblBemerkungDaten});
            this.Detail.Dpi = 254F;
            this.Detail.HeightF = 750F;
            this.Detail.KeepTogether = true;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblNummerAuffaelligkeitDaten
            // 
            this.lblNummerAuffaelligkeitDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblNummerAuffaelligkeitDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblNummerAuffaelligkeitDaten.CanGrow = false;
            this.lblNummerAuffaelligkeitDaten.Dpi = 254F;
            this.lblNummerAuffaelligkeitDaten.LocationFloat = new DevExpress.Utils.PointFloat(352.9999F, 0F);
            this.lblNummerAuffaelligkeitDaten.Name = "lblNummerAuffaelligkeitDaten";
            this.lblNummerAuffaelligkeitDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblNummerAuffaelligkeitDaten.SizeF = new System.Drawing.SizeF(1400F, 70F);
            this.lblNummerAuffaelligkeitDaten.StylePriority.UseBackColor = false;
            this.lblNummerAuffaelligkeitDaten.StylePriority.UseBorders = false;
            this.lblNummerAuffaelligkeitDaten.StylePriority.UseTextAlignment = false;
            this.lblNummerAuffaelligkeitDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblNummerAuffaelligkeit
            // 
            this.lblNummerAuffaelligkeit.BackColor = System.Drawing.Color.Gainsboro;
            this.lblNummerAuffaelligkeit.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblNummerAuffaelligkeit.CanGrow = false;
            this.lblNummerAuffaelligkeit.Dpi = 254F;
            this.lblNummerAuffaelligkeit.LocationFloat = new DevExpress.Utils.PointFloat(3.000463F, 0F);
            this.lblNummerAuffaelligkeit.Name = "lblNummerAuffaelligkeit";
            this.lblNummerAuffaelligkeit.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblNummerAuffaelligkeit.SizeF = new System.Drawing.SizeF(350F, 70F);
            this.lblNummerAuffaelligkeit.StylePriority.UseBackColor = false;
            this.lblNummerAuffaelligkeit.StylePriority.UseBorders = false;
            this.lblNummerAuffaelligkeit.StylePriority.UseTextAlignment = false;
            this.lblNummerAuffaelligkeit.Text = "Nummer der Auffälligkeit:";
            this.lblNummerAuffaelligkeit.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblVeranlasstDurchDaten
            // 
            this.lblVeranlasstDurchDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblVeranlasstDurchDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblVeranlasstDurchDaten.CanGrow = false;
            this.lblVeranlasstDurchDaten.Dpi = 254F;
            this.lblVeranlasstDurchDaten.LocationFloat = new DevExpress.Utils.PointFloat(353.0007F, 349.9999F);
            this.lblVeranlasstDurchDaten.Name = "lblVeranlasstDurchDaten";
            this.lblVeranlasstDurchDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblVeranlasstDurchDaten.SizeF = new System.Drawing.SizeF(1399.999F, 69.99994F);
            this.lblVeranlasstDurchDaten.StylePriority.UseBackColor = false;
            this.lblVeranlasstDurchDaten.StylePriority.UseBorders = false;
            this.lblVeranlasstDurchDaten.StylePriority.UseTextAlignment = false;
            this.lblVeranlasstDurchDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblArtMassnahmeDaten
            // 
            this.lblArtMassnahmeDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblArtMassnahmeDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblArtMassnahmeDaten.CanGrow = false;
            this.lblArtMassnahmeDaten.Dpi = 254F;
            this.lblArtMassnahmeDaten.LocationFloat = new DevExpress.Utils.PointFloat(353F, 140F);
            this.lblArtMassnahmeDaten.Name = "lblArtMassnahmeDaten";
            this.lblArtMassnahmeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblArtMassnahmeDaten.SizeF = new System.Drawing.SizeF(1400F, 70F);
            this.lblArtMassnahmeDaten.StylePriority.UseBackColor = false;
            this.lblArtMassnahmeDaten.StylePriority.UseBorders = false;
            this.lblArtMassnahmeDaten.StylePriority.UseTextAlignment = false;
            this.lblArtMassnahmeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblArtAuffaelligkeitDaten
            // 
            this.lblArtAuffaelligkeitDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblArtAuffaelligkeitDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblArtAuffaelligkeitDaten.CanGrow = false;
            this.lblArtAuffaelligkeitDaten.Dpi = 254F;
            this.lblArtAuffaelligkeitDaten.LocationFloat = new DevExpress.Utils.PointFloat(352.9999F, 70.00001F);
            this.lblArtAuffaelligkeitDaten.Name = "lblArtAuffaelligkeitDaten";
            this.lblArtAuffaelligkeitDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblArtAuffaelligkeitDaten.SizeF = new System.Drawing.SizeF(1400F, 70F);
            this.lblArtAuffaelligkeitDaten.StylePriority.UseBackColor = false;
            this.lblArtAuffaelligkeitDaten.StylePriority.UseBorders = false;
            this.lblArtAuffaelligkeitDaten.StylePriority.UseTextAlignment = false;
            this.lblArtAuffaelligkeitDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblVeranlasstDurch
            // 
            this.lblVeranlasstDurch.BackColor = System.Drawing.Color.Gainsboro;
            this.lblVeranlasstDurch.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblVeranlasstDurch.CanGrow = false;
            this.lblVeranlasstDurch.Dpi = 254F;
            this.lblVeranlasstDurch.LocationFloat = new DevExpress.Utils.PointFloat(3.000543F, 350F);
            this.lblVeranlasstDurch.Name = "lblVeranlasstDurch";
            this.lblVeranlasstDurch.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblVeranlasstDurch.SizeF = new System.Drawing.SizeF(350F, 70F);
            this.lblVeranlasstDurch.StylePriority.UseBackColor = false;
            this.lblVeranlasstDurch.StylePriority.UseBorders = false;
            this.lblVeranlasstDurch.StylePriority.UseTextAlignment = false;
            this.lblVeranlasstDurch.Text = "veranlasst durch:";
            this.lblVeranlasstDurch.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblArtMassnahme
            // 
            this.lblArtMassnahme.BackColor = System.Drawing.Color.Gainsboro;
            this.lblArtMassnahme.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblArtMassnahme.CanGrow = false;
            this.lblArtMassnahme.Dpi = 254F;
            this.lblArtMassnahme.LocationFloat = new DevExpress.Utils.PointFloat(2.999953F, 140F);
            this.lblArtMassnahme.Name = "lblArtMassnahme";
            this.lblArtMassnahme.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblArtMassnahme.SizeF = new System.Drawing.SizeF(350F, 70F);
            this.lblArtMassnahme.StylePriority.UseBackColor = false;
            this.lblArtMassnahme.StylePriority.UseBorders = false;
            this.lblArtMassnahme.StylePriority.UseTextAlignment = false;
            this.lblArtMassnahme.Text = "Art der Maßnahme:";
            this.lblArtMassnahme.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblArtAuffaelligkeit
            // 
            this.lblArtAuffaelligkeit.BackColor = System.Drawing.Color.Gainsboro;
            this.lblArtAuffaelligkeit.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblArtAuffaelligkeit.CanGrow = false;
            this.lblArtAuffaelligkeit.Dpi = 254F;
            this.lblArtAuffaelligkeit.LocationFloat = new DevExpress.Utils.PointFloat(3.000463F, 70.00001F);
            this.lblArtAuffaelligkeit.Name = "lblArtAuffaelligkeit";
            this.lblArtAuffaelligkeit.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblArtAuffaelligkeit.SizeF = new System.Drawing.SizeF(350F, 70F);
            this.lblArtAuffaelligkeit.StylePriority.UseBackColor = false;
            this.lblArtAuffaelligkeit.StylePriority.UseBorders = false;
            this.lblArtAuffaelligkeit.StylePriority.UseTextAlignment = false;
            this.lblArtAuffaelligkeit.Text = "Art der Auffälligkeit:";
            this.lblArtAuffaelligkeit.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBeschreibung
            // 
            this.lblBeschreibung.BackColor = System.Drawing.Color.Gainsboro;
            this.lblBeschreibung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblBeschreibung.CanGrow = false;
            this.lblBeschreibung.Dpi = 254F;
            this.lblBeschreibung.LocationFloat = new DevExpress.Utils.PointFloat(3.000547F, 210F);
            this.lblBeschreibung.Name = "lblBeschreibung";
            this.lblBeschreibung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBeschreibung.SizeF = new System.Drawing.SizeF(350F, 70F);
            this.lblBeschreibung.StylePriority.UseBackColor = false;
            this.lblBeschreibung.StylePriority.UseBorders = false;
            this.lblBeschreibung.StylePriority.UseTextAlignment = false;
            this.lblBeschreibung.Text = "Beschreibung:";
            this.lblBeschreibung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBeschreibungDaten
            // 
            this.lblBeschreibungDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblBeschreibungDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblBeschreibungDaten.Dpi = 254F;
            this.lblBeschreibungDaten.LocationFloat = new DevExpress.Utils.PointFloat(353.0007F, 210F);
            this.lblBeschreibungDaten.Multiline = true;
            this.lblBeschreibungDaten.Name = "lblBeschreibungDaten";
            this.lblBeschreibungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBeschreibungDaten.SizeF = new System.Drawing.SizeF(1399.999F, 69.99992F);
            this.lblBeschreibungDaten.StylePriority.UseBackColor = false;
            this.lblBeschreibungDaten.StylePriority.UseBorders = false;
            this.lblBeschreibungDaten.StylePriority.UseTextAlignment = false;
            this.lblBeschreibungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblKostenGeschaetzt
            // 
            this.lblKostenGeschaetzt.BackColor = System.Drawing.Color.Gainsboro;
            this.lblKostenGeschaetzt.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblKostenGeschaetzt.CanGrow = false;
            this.lblKostenGeschaetzt.Dpi = 254F;
            this.lblKostenGeschaetzt.LocationFloat = new DevExpress.Utils.PointFloat(3.000543F, 280F);
            this.lblKostenGeschaetzt.Name = "lblKostenGeschaetzt";
            this.lblKostenGeschaetzt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblKostenGeschaetzt.SizeF = new System.Drawing.SizeF(350F, 70F);
            this.lblKostenGeschaetzt.StylePriority.UseBackColor = false;
            this.lblKostenGeschaetzt.StylePriority.UseBorders = false;
            this.lblKostenGeschaetzt.StylePriority.UseTextAlignment = false;
            this.lblKostenGeschaetzt.Text = "Bruttokosten abgeschätzt:";
            this.lblKostenGeschaetzt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblKostenGeschaetztDaten
            // 
            this.lblKostenGeschaetztDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblKostenGeschaetztDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblKostenGeschaetztDaten.CanGrow = false;
            this.lblKostenGeschaetztDaten.Dpi = 254F;
            this.lblKostenGeschaetztDaten.LocationFloat = new DevExpress.Utils.PointFloat(353.0007F, 280F);
            this.lblKostenGeschaetztDaten.Name = "lblKostenGeschaetztDaten";
            this.lblKostenGeschaetztDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblKostenGeschaetztDaten.SizeF = new System.Drawing.SizeF(1399.999F, 70F);
            this.lblKostenGeschaetztDaten.StylePriority.UseBackColor = false;
            this.lblKostenGeschaetztDaten.StylePriority.UseBorders = false;
            this.lblKostenGeschaetztDaten.StylePriority.UseTextAlignment = false;
            this.lblKostenGeschaetztDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.lblKostenGeschaetztDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.WaehrungsFeldFormatieren_BeforePrint);
            // 
            // lblDurchfuehrungBis
            // 
            this.lblDurchfuehrungBis.BackColor = System.Drawing.Color.Gainsboro;
            this.lblDurchfuehrungBis.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblDurchfuehrungBis.CanGrow = false;
            this.lblDurchfuehrungBis.Dpi = 254F;
            this.lblDurchfuehrungBis.LocationFloat = new DevExpress.Utils.PointFloat(3.000543F, 420F);
            this.lblDurchfuehrungBis.Name = "lblDurchfuehrungBis";
            this.lblDurchfuehrungBis.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDurchfuehrungBis.SizeF = new System.Drawing.SizeF(350F, 70F);
            this.lblDurchfuehrungBis.StylePriority.UseBackColor = false;
            this.lblDurchfuehrungBis.StylePriority.UseBorders = false;
            this.lblDurchfuehrungBis.StylePriority.UseTextAlignment = false;
            this.lblDurchfuehrungBis.Text = "Durchführung bis:";
            this.lblDurchfuehrungBis.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblDurchfuehrungBisDaten
            // 
            this.lblDurchfuehrungBisDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblDurchfuehrungBisDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblDurchfuehrungBisDaten.CanGrow = false;
            this.lblDurchfuehrungBisDaten.Dpi = 254F;
            this.lblDurchfuehrungBisDaten.LocationFloat = new DevExpress.Utils.PointFloat(353.0007F, 420F);
            this.lblDurchfuehrungBisDaten.Name = "lblDurchfuehrungBisDaten";
            this.lblDurchfuehrungBisDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDurchfuehrungBisDaten.SizeF = new System.Drawing.SizeF(1399.999F, 70.00003F);
            this.lblDurchfuehrungBisDaten.StylePriority.UseBackColor = false;
            this.lblDurchfuehrungBisDaten.StylePriority.UseBorders = false;
            this.lblDurchfuehrungBisDaten.StylePriority.UseTextAlignment = false;
            this.lblDurchfuehrungBisDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.lblDurchfuehrungBisDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.DatumsFeldFormatieren_BeforePrint);
            // 
            // lblDurchfuehrungDurch
            // 
            this.lblDurchfuehrungDurch.BackColor = System.Drawing.Color.Gainsboro;
            this.lblDurchfuehrungDurch.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblDurchfuehrungDurch.CanGrow = false;
            this.lblDurchfuehrungDurch.Dpi = 254F;
            this.lblDurchfuehrungDurch.LocationFloat = new DevExpress.Utils.PointFloat(3.000543F, 490F);
            this.lblDurchfuehrungDurch.Name = "lblDurchfuehrungDurch";
            this.lblDurchfuehrungDurch.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDurchfuehrungDurch.SizeF = new System.Drawing.SizeF(350F, 70F);
            this.lblDurchfuehrungDurch.StylePriority.UseBackColor = false;
            this.lblDurchfuehrungDurch.StylePriority.UseBorders = false;
            this.lblDurchfuehrungDurch.StylePriority.UseTextAlignment = false;
            this.lblDurchfuehrungDurch.Text = "Durchführung durch:";
            this.lblDurchfuehrungDurch.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblDurchfuehrungDurchDaten
            // 
            this.lblDurchfuehrungDurchDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblDurchfuehrungDurchDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblDurchfuehrungDurchDaten.CanGrow = false;
            this.lblDurchfuehrungDurchDaten.Dpi = 254F;
            this.lblDurchfuehrungDurchDaten.LocationFloat = new DevExpress.Utils.PointFloat(353.0007F, 490.0001F);
            this.lblDurchfuehrungDurchDaten.Name = "lblDurchfuehrungDurchDaten";
            this.lblDurchfuehrungDurchDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDurchfuehrungDurchDaten.SizeF = new System.Drawing.SizeF(1399.999F, 70F);
            this.lblDurchfuehrungDurchDaten.StylePriority.UseBackColor = false;
            this.lblDurchfuehrungDurchDaten.StylePriority.UseBorders = false;
            this.lblDurchfuehrungDurchDaten.StylePriority.UseTextAlignment = false;
            this.lblDurchfuehrungDurchDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblErledigtAm
            // 
            this.lblErledigtAm.BackColor = System.Drawing.Color.Gainsboro;
            this.lblErledigtAm.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.lblErledigtAm.CanGrow = false;
            this.lblErledigtAm.Dpi = 254F;
            this.lblErledigtAm.LocationFloat = new DevExpress.Utils.PointFloat(3.00057F, 560.0001F);
            this.lblErledigtAm.Name = "lblErledigtAm";
            this.lblErledigtAm.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblErledigtAm.SizeF = new System.Drawing.SizeF(350F, 70F);
            this.lblErledigtAm.StylePriority.UseBackColor = false;
            this.lblErledigtAm.StylePriority.UseBorders = false;
            this.lblErledigtAm.StylePriority.UseTextAlignment = false;
            this.lblErledigtAm.Text = "erledigt am:";
            this.lblErledigtAm.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblErledigtAmDaten
            // 
            this.lblErledigtAmDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblErledigtAmDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblErledigtAmDaten.CanGrow = false;
            this.lblErledigtAmDaten.Dpi = 254F;
            this.lblErledigtAmDaten.LocationFloat = new DevExpress.Utils.PointFloat(353.0006F, 560.0001F);
            this.lblErledigtAmDaten.Name = "lblErledigtAmDaten";
            this.lblErledigtAmDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblErledigtAmDaten.SizeF = new System.Drawing.SizeF(1399.999F, 69.99994F);
            this.lblErledigtAmDaten.StylePriority.UseBackColor = false;
            this.lblErledigtAmDaten.StylePriority.UseBorders = false;
            this.lblErledigtAmDaten.StylePriority.UseTextAlignment = false;
            this.lblErledigtAmDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.lblErledigtAmDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.DatumsFeldFormatieren_BeforePrint);
            // 
            // lblBemerkung
            // 
            this.lblBemerkung.BackColor = System.Drawing.Color.Gainsboro;
            this.lblBemerkung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.lblBemerkung.CanGrow = false;
            this.lblBemerkung.Dpi = 254F;
            this.lblBemerkung.LocationFloat = new DevExpress.Utils.PointFloat(3.00057F, 630F);
            this.lblBemerkung.Name = "lblBemerkung";
            this.lblBemerkung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBemerkung.SizeF = new System.Drawing.SizeF(350F, 70F);
            this.lblBemerkung.StylePriority.UseBackColor = false;
            this.lblBemerkung.StylePriority.UseBorders = false;
            this.lblBemerkung.StylePriority.UseTextAlignment = false;
            this.lblBemerkung.Text = "Bemerkung:";
            this.lblBemerkung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBemerkungDaten
            // 
            this.lblBemerkungDaten.BackColor = System.Drawing.Color.Transparent;
            this.lblBemerkungDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblBemerkungDaten.Dpi = 254F;
            this.lblBemerkungDaten.LocationFloat = new DevExpress.Utils.PointFloat(353.0007F, 630F);
            this.lblBemerkungDaten.Multiline = true;
            this.lblBemerkungDaten.Name = "lblBemerkungDaten";
            this.lblBemerkungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBemerkungDaten.SizeF = new System.Drawing.SizeF(1399.999F, 69.99994F);
            this.lblBemerkungDaten.StylePriority.UseBackColor = false;
            this.lblBemerkungDaten.StylePriority.UseBorders = false;
            this.lblBemerkungDaten.StylePriority.UseTextAlignment = false;
            this.lblBemerkungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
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
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblBezeichnerGebaeudeteil,
            this.lblBezeichnerGebaeude,
            this.lblInspektion,
            this.lblAnlagenNr,
            this.lblBezeichnerLiegenschaft,
            this.xrPageInfo2});
            this.PageHeader.Dpi = 254F;
            this.PageHeader.HeightF = 300F;
            this.PageHeader.Name = "PageHeader";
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
            this.lblInspektion.LocationFloat = new DevExpress.Utils.PointFloat(0F, 200F);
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
            this.lblAnlagenNr.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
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
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPageInfo1});
            this.PageFooter.Dpi = 254F;
            this.PageFooter.HeightF = 75F;
            this.PageFooter.Name = "PageFooter";
            // 
            // xrPageInfo1
            // 
            this.xrPageInfo1.Dpi = 254F;
            this.xrPageInfo1.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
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
            // RUEV_Massnahmen
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.PageHeader,
            this.PageFooter});
            this.Dpi = 254F;
            this.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.Margins = new DevExpress.Drawing.DXMargins(249F, 99F, 71F, 99F);
            this.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 10, 254F);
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


        #region designerVariablen ----------------------------------------------------
        /// <summary>
        /// Sizes are in tenths of a millimetre. Each detail row has a gray caption 350 wide at x≈3
        /// and a value 1400 wide at x≈353, with rows spaced 70 apart. Ten rows end at 700, inside
        /// the 750-high detail band, which KeepTogether keeps on one page.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        /// <summary>
        /// Prints "Seite {0} von {1}" centred in the page footer.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo1;
        private DevExpress.XtraReports.UI.XRLabel lblArtAuffaelligkeit;
        private DevExpress.XtraReports.UI.XRLabel lblArtMassnahme;
        private DevExpress.XtraReports.UI.XRLabel lblDurchfuehrungBis;
        private DevExpress.XtraReports.UI.XRLabel lblDurchfuehrungDurch;
        private DevExpress.XtraReports.UI.XRLabel lblVeranlasstDurch;
        private DevExpress.XtraReports.UI.XRLabel lblErledigtAm;
        private DevExpress.XtraReports.UI.XRLabel lblBeschreibung;
        private DevExpress.XtraReports.UI.XRLabel lblKostenGeschaetzt;
        private DevExpress.XtraReports.UI.XRLabel lblArtAuffaelligkeitDaten;
        private DevExpress.XtraReports.UI.XRLabel lblArtMassnahmeDaten;
        private DevExpress.XtraReports.UI.XRLabel lblDurchfuehrungDurchDaten;
        private DevExpress.XtraReports.UI.XRLabel lblBeschreibungDaten;
        private DevExpress.XtraReports.UI.XRLabel lblKostenGeschaetztDaten;
        private DevExpress.XtraReports.UI.XRLabel lblVeranlasstDurchDaten;
        private DevExpress.XtraReports.UI.XRLabel lblErledigtAmDaten;
        private DevExpress.XtraReports.UI.XRLabel lblDurchfuehrungBisDaten;
        /// <summary>
        /// Prints the current date and time at the top right of each page header.
        /// </summary>
        private XRPageInfo xrPageInfo2;
        private XRLabel lblNummerAuffaelligkeitDaten;
        private XRLabel lblNummerAuffaelligkeit;
        private XRLabel lblBemerkung;
        private XRLabel lblBemerkungDaten;
        private XRLabel lblBezeichnerGebaeude;
        private XRLabel lblInspektion;
        private XRLabel lblAnlagenNr;
        private XRLabel lblBezeichnerLiegenschaft;
        private XRLabel lblBezeichnerGebaeudeteil;
        #endregion
    }
}
