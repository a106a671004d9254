/*
 * Builds an A4 report whose detail table shows the columns raum, bauteil, probe, analytik and
 * anzahl for each data row, followed by a footer that totals the probe and analytik entries.
 * Callers fill the header labels, the picture and the detail data through write-only properties
 * whose setters write straight into the designer-created controls. As the detail cells are bound,
 * one EvaluateBinding handler appends each row's probe, analytik and anzahl values to three
 * parallel lists. The group footer's BeforePrint handlers later expand each entry by its count and
 * collapse equal entries into "n x name" lines. A comma inside a cell value separates several
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PRJ_RueckbauDIG_Bericht {
    public class ReportAnlage4_Untersuchung : DevExpress.XtraReports.UI.XtraReport {
        public string FusszeileLiegenschaft { set { lblFusszeileLu.Text = value; } }
        public string GebaeudeNummer { set { lblGebaeudeDaten.Text = value; } }
        public string LiegenschaftName { set { lblLiegenschaftDaten.Text = value; } }
        public string LiegenschaftBereichName { set { lblLiegenschaftBereichDaten.Text = value; } }
        public string WENummer { set { lblWeNummernDaten.Text = value; } }
        public string DateiLageplan { set { pbLageplan.ImageUrl = value; } }
        public string Untersuchungsprogramm {
            set {
                // The label text is a template with a {0} placeholder that is consumed here, so
                // only the first assignment changes the text; later assignments format a string
                // with no placeholder and leave it unchanged.
                lblUeberschrift.Text = string.Format(lblUeberschrift.Text, value);
                lblUntersuchungsprogramm.Text = string.Format(lblUntersuchungsprogramm.Text, value);
            }
        }
        /// <summary>
        /// Feeds the nested detail band, which holds the detail rows, the repeated column header
        /// and the summary footer.
        /// </summary>
        public System.Data.DataTable DatenQuelle { set { DetailReport.DataSource = value; } }
        /// <summary>
        /// The designer template is "{0:C0} brutto", so the value is printed as currency with no
        /// decimals in the current culture, e.g. 1250m under a German culture gives "1.250 €
        /// brutto". Like Untersuchungsprogramm, only the first assignment fills the placeholder.
        /// </summary>
        public decimal Grobkosten { set { lblGrobkostenDaten.Text = string.Format(lblGrobkostenDaten.Text, value); } }
        public string Gutachter { set { lblEmpfehlungDurchDaten.Text = value; } }
        /// <summary>
        /// Holds zero until pages have printed; it is only meaningful after the document has been
        /// created.
        /// </summary>
        public int Seitenanzahl { get; private set; }

        private void xrPageInfoFusszeile_PrintOnPage(object sender, DevExpress.XtraReports.UI.PrintOnPageEventArgs e) {
            // Runs on each page that carries the footer page info, so the value reflects the page
            // count the print engine reports there.
            Seitenanzahl = e.PageCount;
        }

        public ReportAnlage4_Untersuchung() {
            InitializeComponent();
            _proben = new List<string>();
            _analysen = new List<string>();
            _anzahl = new List<int>();
        }

        /// <summary>
        /// Bindings are created when the report asks for its data, so the five detail cells get
        /// their columns just before rendering.
        /// </summary>
        private void ReportAnlage4_Untersuchung_neu_DataSourceDemanded(object sender, EventArgs e) { SetzeBindings(); }
        private void SetzeBindings() {
            // Column names must match the data table exactly; the anzahl column must hold decimal
            // values for the cast in the EvaluateBinding handler.
            tcDetailRaumartDaten.DataBindings.Add("Text", DataSource, "raum");
            tcDetailBauteilDaten.DataBindings.Add("Text", DataSource, "bauteil");
            tcDetailProbeDaten.DataBindings.Add("Text", DataSource, "probe");
            tcDetailAnalytikDaten.DataBindings.Add("Text", DataSource, "analytik");
            tcDetailAnzahlDaten.DataBindings.Add("Text", DataSource, "anzahl");
        }
        /// <summary>
        /// Shared by the probe, analytik and anzahl detail cells. Index i of _proben, _analysen and
        /// _anzahl refers to the same row only while each of the three cells is evaluated once per
        /// row.
        /// </summary>
        private void tcDetailProbe_Analytik_Anzahl_Daten_EvaluateBinding(object sender, DevExpress.XtraReports.UI.BindingEventArgs e) {
            // Null or DBNull rows add a null entry or a count of 0, so all lists stay in step.
            var leer = e.Value == null || e.Value == DBNull.Value;

            switch ((sender as DevExpress.XtraReports.UI.XRTableCell).Name) {
                case "tcDetailProbeDaten":
                    // A non-string value also becomes null through the as cast;
                    // MultipliziereEintraege skips null entries.
                    _proben.Add(e.Value as string);
                    break;
                case "tcDetailAnalytikDaten":
                    _analysen.Add(e.Value as string);
                    break;
                case "tcDetailAnzahlDaten":
                    // Decimal.ToInt32 truncates toward zero, so 2.9 becomes 2.
                    _anzahl.Add(leer ? 0 : Decimal.ToInt32((decimal)e.Value));
                    break;
            }
        }
        /// <summary>
        /// Repeats every non-null entry _anzahl[i] times, splitting comma lists into their parts on
        /// each repetition. With entries ["A,B", "C"] and counts [2, 1], the result is A, B, A, B,
        /// C. A count of zero or less adds nothing. The parts are not trimmed, so "A, B" yields "A"
        /// and " B" as distinct entries. _anzahl needs at least as many items as the list passed
        /// in, or indexing throws.
        /// </summary>
        private List<string> MultipliziereEintraege(List<string> liste) {
            var text = new List<string>();
            for (var i = 0; i < liste.Count; i++) {
                if (liste[i] == null) { continue; }
                for (var x = 0; x < _anzahl[i]; x++) {
                    if (liste[i].Contains(',')) {
                        text.AddRange(liste[i].Split(','));
                        continue;
                    }

                    text.Add(liste[i]);
                }
            }
            return text;
        }
        private string GruppiereEintraege(IEnumerable<string> liste) {
            // Counts equal strings into lines such as "2 x A". The sort key starts at the first
            // 'x', which is the separator because the count has only digits, so lines are ordered
            // by name rather than by count. The input A, B, A, B, C gives "2 x A", "2 x B" and "1
            // x C", one per line.
            var gruppen = liste.GroupBy(e => e)
                                .Select(gruppe => string.Format("{0} x {1}", gruppe.Count(), gruppe.Key))
                                .OrderBy(e => e.Substring(e.IndexOf('x')))
                                .ToArray();
            return string.Join(Environment.NewLine, gruppen);
        }
        /// <summary>
        /// The footer prints after the detail rows, so the lists already hold every value collected
        /// so far when this runs.
        /// </summary>
        private void tcSummeProbeDaten_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            var liste = MultipliziereEintraege(_proben);
            (sender as DevExpress.XtraReports.UI.XRTableCell).Text = GruppiereEintraege(liste);
        }
        private void tcSummeAnalytikDaten_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            var liste = MultipliziereEintraege(_analysen);
            (sender as DevExpress.XtraReports.UI.XRTableCell).Text = GruppiereEintraege(liste);
        }
        private void tcDetailBauteilDaten_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            var cell = sender as DevExpress.XtraReports.UI.XRTableCell;
            if (cell == null) { return; }

            // The cell is Multiline, so each comma-separated component moves onto its own line.
            if (cell.Text.Contains(',')) {
                cell.Text = cell.Text.Replace(",", Environment.NewLine);
            }
        }
        /// <summary>
        /// Only cells with several comma-separated analyses are rewritten, so "X,Y,X" becomes "2 x
        /// X" and "1 x Y". The footer totals use the bound value stored in _analysen, not this
        /// rewritten text.
        /// </summary>
        private void tcDetailAnalytikDaten_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            var cell = sender as DevExpress.XtraReports.UI.XRTableCell;
            if (cell == null || !cell.Text.Contains(',')) { return; }

            var analysen = cell.Text.Split(',').AsEnumerable();
            cell.Text = GruppiereEintraege(analysen);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportAnlage4_Untersuchung));
            this.trDetail = new DevExpress.XtraReports.UI.XRTableRow();
            this.tcDetailRaumartDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this.tcDetailBauteilDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this.tcDetailProbeDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this.tcDetailAnalytikDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this.tcDetailAnzahlDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this.tcHeaderAnalytik = new DevExpress.XtraReports.UI.XRTableCell();
            this.lblFusszeileRo = new DevExpress.XtraReports.UI.XRLabel();
            this.lblLiegenschaftDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblWeNummernDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGrobkostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.tblDetail = new DevExpress.XtraReports.UI.XRTable();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.lblFusszeileLu = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFusszeileLo = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            this.xrPageInfoFusszeile = new DevExpress.XtraReports.UI.XRPageInfo();
            this.tcHeaderProbe = new DevExpress.XtraReports.UI.XRTableCell();
            this.lblHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGebaeudeDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.lblGrobkostenText = new DevExpress.XtraReports.UI.XRLabel();
            this.lblSumme = new DevExpress.XtraReports.UI.XRLabel();
            this.tblSumme = new DevExpress.XtraReports.UI.XRTable();
            this.trSumme = new DevExpress.XtraReports.UI.XRTableRow();
            this.tcSummeProbeDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this.tcSummeAnalytikDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this.tblHeader = new DevExpress.XtraReports.UI.XRTable();
            this.trHeader = new DevExpress.XtraReports.UI.XRTableRow();
            this.tcHeaderRaumart = new DevExpress.XtraReports.UI.XRTableCell();
            this.tcHeaderBauteil = new DevExpress.XtraReports.UI.XRTableCell();
            this.tcHeaderAnzahl = new DevExpress.XtraReports.UI.XRTableCell();
            this.lblUntersuchungsprogramm = new DevExpress.XtraReports.UI.XRLabel();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.lblEmpfehlungDurchDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEmpfehlungDurchText = new DevExpress.XtraReports.UI.XRLabel();
            this.lblLiegenschaftText = new DevExpress.XtraReports.UI.XRLabel();
            this.pbLageplan = new DevExpress.XtraReports.UI.XRPictureBox();
            this.lblLiegenschaftBereichDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.pbLandeswappenReportHeader = new DevExpress.XtraReports.UI.XRPictureBox();
            this.lblHochbauamtReportHeader = new DevExpress.XtraReports.UI.XRLabel();
            this.lblAdresseHochbauamtReportHeader = new DevExpress.XtraReports.UI.XRLabel();
            this.lblUeberschrift = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGebaeudeText = new DevExpress.XtraReports.UI.XRLabel();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.pbLandeswappen = new DevExpress.XtraReports.UI.XRPictureBox();
            this.lblAdresseHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.DetailReport = new DevExpress.XtraReports.UI.DetailReportBand();
            this.Detail1 = new DevExpress.XtraReports.UI.DetailBand();
            this.GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.GroupFooter1 = new DevExpress.XtraReports.UI.GroupFooterBand();
            ((System.ComponentModel.ISupportInitialize)(this.tblDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tblSumme)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tblHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // trDetail
            // 
            this.trDetail.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.trDetail.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.tcDetailRaumartDaten,
            this.tcDetailBauteilDaten,
            this.tcDetailProbeDaten,
            this.tcDetailAnalytikDaten,
            this.tcDetailAnzahlDaten});
            this.trDetail.Dpi = 254F;
            this.trDetail.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.trDetail.Name = "trDetail";
            this.trDetail.StylePriority.UseBorders = false;
            this.trDetail.StylePriority.UseFont = false;
            this.trDetail.StylePriority.UseTextAlignment = false;
            this.trDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.trDetail.Weight = 0.35275587665537245D;
            // 
            // tcDetailRaumartDaten
            // 
            this.tcDetailRaumartDaten.Dpi = 254F;
            this.tcDetailRaumartDaten.Name = "tcDetailRaumartDaten";
            this.tcDetailRaumartDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 5, 0, 254F);
            this.tcDetailRaumartDaten.StylePriority.UsePadding = false;
            this.tcDetailRaumartDaten.StylePriority.UseTextAlignment = false;
            this.tcDetailRaumartDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.tcDetailRaumartDaten.Weight = 0.5483118450670822D;
            // 
            // tcDetailBauteilDaten
            // 
            this.tcDetailBauteilDaten.Dpi = 254F;
            this.tcDetailBauteilDaten.Multiline = true;
            this.tcDetailBauteilDaten.Name = "tcDetailBauteilDaten";
            this.tcDetailBauteilDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 5, 0, 254F);
            this.tcDetailBauteilDaten.StylePriority.UsePadding = false;
            this.tcDetailBauteilDaten.StylePriority.UseTextAlignment = false;
            this.tcDetailBauteilDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.tcDetailBauteilDaten.Weight = 0.9573699553511342D;
            this.tcDetailBauteilDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.tcDetailBauteilDaten_BeforePrint);
            // 
            // tcDetailProbeDaten
            // 
            this.tcDetailProbeDaten.Dpi = 254F;
            this.tcDetailProbeDaten.Multiline = true;
            this.tcDetailProbeDaten.Name = "tcDetailProbeDaten";
            this.tcDetailProbeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 5, 0, 254F);
            this.tcDetailProbeDaten.StylePriority.UsePadding = false;
            this.tcDetailProbeDaten.StylePriority.UseTextAlignment = false;
            this.tcDetailProbeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.tcDetailProbeDaten.Weight = 0.7484881774416576D;
            this.tcDetailProbeDaten.EvaluateBinding += new DevExpress.XtraReports.UI.BindingEventHandler(this.tcDetailProbe_Analytik_Anzahl_Daten_EvaluateBinding);
            // 
            // tcDetailAnalytikDaten
            // 
            this.tcDetailAnalytikDaten.Dpi = 254F;
            this.tcDetailAnalytikDaten.Multiline = true;
            this.tcDetailAnalytikDaten.Name = "tcDetailAnalytikDaten";
            this.tcDetailAnalytikDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 5, 0, 254F);
            this.tcDetailAnalytikDaten.StylePriority.UsePadding = false;
            this.tcDetailAnalytikDaten.StylePriority.UseTextAlignment = false;
            this.tcDetailAnalytikDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.tcDetailAnalytikDaten.Weight = 0.49565108434545563D;
            this.tcDetailAnalytikDaten.EvaluateBinding += new DevExpress.XtraReports.UI.BindingEventHandler(this.tcDetailProbe_Analytik_Anzahl_Daten_EvaluateBinding);
            this.tcDetailAnalytikDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.tcDetailAnalytikDaten_BeforePrint);
            // 
            // tcDetailAnzahlDaten
            // 
            this.tcDetailAnzahlDaten.Dpi = 254F;
            this.tcDetailAnzahlDaten.Name = "tcDetailAnzahlDaten";
            this.tcDetailAnzahlDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 5, 0, 254F);
            this.tcDetailAnzahlDaten.StylePriority.UsePadding = false;
            this.tcDetailAnzahlDaten.StylePriority.UseTextAlignment = false;
            this.tcDetailAnzahlDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            this.tcDetailAnzahlDaten.Weight = 0.2441351553715831D;
            this.tcDetailAnzahlDaten.EvaluateBinding += new DevExpress.XtraReports.UI.BindingEventHandler(this.tcDetailProbe_Analytik_Anzahl_Daten_EvaluateBinding);
            // 
            // tcHeaderAnalytik
            // 
            this.tcHeaderAnalytik.Dpi = 254F;
            this.tcHeaderAnalytik.Name = "tcHeaderAnalytik";
            this.tcHeaderAnalytik.Text = "Analytik";
            this.tcHeaderAnalytik.Weight = 0.32929804198941004D;
            // 
            // lblFusszeileRo
            // 
            this.lblFusszeileRo.Dpi = 254F;
            this.lblFusszeileRo.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblFusszeileRo.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 30.00011F);
            this.lblFusszeileRo.Multiline = true;
            this.lblFusszeileRo.Name = "lblFusszeileRo";
            this.lblFusszeileRo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFusszeileRo.SizeF = new System.Drawing.SizeF(295.9998F, 39.99999F);
            this.lblFusszeileRo.StylePriority.UseFont = false;
            this.lblFusszeileRo.Text = "Anlage A4";
            // 
            // lblLiegenschaftDaten
            // 
            this.lblLiegenschaftDaten.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.lblLiegenschaftDaten.CanGrow = false;
            this.lblLiegenschaftDaten.Dpi = 254F;
            this.lblLiegenschaftDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, ((DevExpress.Drawing.DXFontStyle)((DevExpress.Drawing.DXFontStyle.Regular | DevExpress.Drawing.DXFontStyle.Bold))));
            this.lblLiegenschaftDaten.LocationFloat = new DevExpress.Utils.PointFloat(463.9999F, 239F);
            this.lblLiegenschaftDaten.Multiline = true;
            this.lblLiegenschaftDaten.Name = "lblLiegenschaftDaten";
            this.lblLiegenschaftDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            this.lblLiegenschaftDaten.SizeF = new System.Drawing.SizeF(460F, 150F);
            this.lblLiegenschaftDaten.StylePriority.UseBorders = false;
            this.lblLiegenschaftDaten.StylePriority.UseFont = false;
            this.lblLiegenschaftDaten.StylePriority.UsePadding = false;
            // 
            // lblWeNummernDaten
            // 
            this.lblWeNummernDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblWeNummernDaten.CanGrow = false;
            this.lblWeNummernDaten.Dpi = 254F;
            this.lblWeNummernDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, ((DevExpress.Drawing.DXFontStyle)((DevExpress.Drawing.DXFontStyle.Regular | DevExpress.Drawing.DXFontStyle.Bold))));
            this.lblWeNummernDaten.LocationFloat = new DevExpress.Utils.PointFloat(463.9996F, 519.0001F);
            this.lblWeNummernDaten.Multiline = true;
            this.lblWeNummernDaten.Name = "lblWeNummernDaten";
            this.lblWeNummernDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            this.lblWeNummernDaten.SizeF = new System.Drawing.SizeF(460F, 214.9999F);
            this.lblWeNummernDaten.StylePriority.UseBorders = false;
            this.lblWeNummernDaten.StylePriority.UseFont = false;
            this.lblWeNummernDaten.StylePriority.UsePadding = false;
            // 
            // lblGrobkostenDaten
            // 
            this.lblGrobkostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.lblGrobkostenDaten.Dpi = 254F;
            this.lblGrobkostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this.lblGrobkostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1299F, 99.99987F);
            this.lblGrobkostenDaten.Name = "lblGrobkostenDaten";
            this.lblGrobkostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblGrobkostenDaten.SizeF = new System.Drawing.SizeF(300F, 60F);
            this.lblGrobkostenDaten.StylePriority.UseBorders = false;
            this.lblGrobkostenDaten.StylePriority.UseFont = false;
            this.lblGrobkostenDaten.StylePriority.UseTextAlignment = false;
            this.lblGrobkostenDaten.Text = "{0:C0} brutto";
            this.lblGrobkostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // tblDetail
            // 
            this.tblDetail.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.tblDetail.Dpi = 254F;
            this.tblDetail.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.tblDetail.LocationFloat = new DevExpress.Utils.PointFloat(4.000402F, 0F);
            this.tblDetail.Name = "tblDetail";
            this.tblDetail.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.trDetail});
            this.tblDetail.SizeF = new System.Drawing.SizeF(1720F, 55F);
            this.tblDetail.StylePriority.UseBorders = false;
            this.tblDetail.StylePriority.UseFont = false;
            // 
            // PageFooter
            // 
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblFusszeileLu,
            this.lblFusszeileLo,
            this.xrLine1,
            this.xrPageInfoFusszeile,
            this.lblFusszeileRo});
            this.PageFooter.Dpi = 254F;
            this.PageFooter.HeightF = 125F;
            this.PageFooter.Name = "PageFooter";
            this.PageFooter.StylePriority.UseTextAlignment = false;
            this.PageFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblFusszeileLu
            // 
            this.lblFusszeileLu.CanGrow = false;
            this.lblFusszeileLu.Dpi = 254F;
            this.lblFusszeileLu.LocationFloat = new DevExpress.Utils.PointFloat(0F, 84.99998F);
            this.lblFusszeileLu.Name = "lblFusszeileLu";
            this.lblFusszeileLu.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFusszeileLu.SizeF = new System.Drawing.SizeF(1428F, 40F);
            this.lblFusszeileLu.StylePriority.UseTextAlignment = false;
            this.lblFusszeileLu.Text = "Ehem. US-Liegenschaft HD, ...";
            this.lblFusszeileLu.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblFusszeileLo
            // 
            this.lblFusszeileLo.Dpi = 254F;
            this.lblFusszeileLo.LocationFloat = new DevExpress.Utils.PointFloat(0F, 30.00011F);
            this.lblFusszeileLo.Name = "lblFusszeileLo";
            this.lblFusszeileLo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFusszeileLo.SizeF = new System.Drawing.SizeF(400F, 40F);
            this.lblFusszeileLo.StylePriority.UseTextAlignment = false;
            this.lblFusszeileLo.Text = "Bausubstanz (Phase 1)";
            this.lblFusszeileLo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLine1
            // 
            this.xrLine1.Dpi = 254F;
            this.xrLine1.LineWidth = 3;
            this.xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrLine1.Name = "xrLine1";
            this.xrLine1.SizeF = new System.Drawing.SizeF(1724F, 10F);
            // 
            // xrPageInfoFusszeile
            // 
            this.xrPageInfoFusszeile.Dpi = 254F;
            this.xrPageInfoFusszeile.Format = "Stand: {0:d}";
            this.xrPageInfoFusszeile.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 84.99998F);
            this.xrPageInfoFusszeile.Name = "xrPageInfoFusszeile";
            this.xrPageInfoFusszeile.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrPageInfoFusszeile.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            this.xrPageInfoFusszeile.SizeF = new System.Drawing.SizeF(295.9998F, 40F);
            this.xrPageInfoFusszeile.PrintOnPage += new DevExpress.XtraReports.UI.PrintOnPageEventHandler(this.xrPageInfoFusszeile_PrintOnPage);
            // 
            // tcHeaderProbe
            // 
            this.tcHeaderProbe.Dpi = 254F;
            this.tcHeaderProbe.Name = "tcHeaderProbe";
            this.tcHeaderProbe.Text = "Probe";
            this.tcHeaderProbe.Weight = 0.4972766888234411D;
            // 
            // lblHochbauamt
            // 
            this.lblHochbauamt.CanGrow = false;
            this.lblHochbauamt.Dpi = 254F;
            this.lblHochbauamt.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this.lblHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(160.0003F, 0F);
            this.lblHochbauamt.Name = "lblHochbauamt";
            this.lblHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHochbauamt.SizeF = new System.Drawing.SizeF(800F, 120F);
            this.lblHochbauamt.StylePriority.UseFont = false;
            this.lblHochbauamt.StylePriority.UseTextAlignment = false;
            this.lblHochbauamt.Text = "MUSTERBEHÖRDE BEISPIELSTADT";
            this.lblHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblGebaeudeDaten
            // 
            this.lblGebaeudeDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblGebaeudeDaten.CanGrow = false;
            this.lblGebaeudeDaten.Dpi = 254F;
            this.lblGebaeudeDaten.Font = new DevExpress.Drawing.DXFont("Arial", 12F, ((DevExpress.Drawing.DXFontStyle)((DevExpress.Drawing.DXFontStyle.Regular | DevExpress.Drawing.DXFontStyle.Bold))));
            this.lblGebaeudeDaten.LocationFloat = new DevExpress.Utils.PointFloat(294F, 734F);
            this.lblGebaeudeDaten.Name = "lblGebaeudeDaten";
            this.lblGebaeudeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 5, 0, 0, 254F);
            this.lblGebaeudeDaten.SizeF = new System.Drawing.SizeF(1430F, 95F);
            this.lblGebaeudeDaten.StylePriority.UseBorders = false;
            this.lblGebaeudeDaten.StylePriority.UseFont = false;
            this.lblGebaeudeDaten.StylePriority.UsePadding = false;
            this.lblGebaeudeDaten.StylePriority.UseTextAlignment = false;
            this.lblGebaeudeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // Detail
            // 
            this.Detail.Dpi = 254F;
            this.Detail.HeightF = 0F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblGrobkostenText
            // 
            this.lblGrobkostenText.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.lblGrobkostenText.Dpi = 254F;
            this.lblGrobkostenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this.lblGrobkostenText.LocationFloat = new DevExpress.Utils.PointFloat(18.99981F, 99.99987F);
            this.lblGrobkostenText.Name = "lblGrobkostenText";
            this.lblGrobkostenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblGrobkostenText.SizeF = new System.Drawing.SizeF(1123F, 60F);
            this.lblGrobkostenText.StylePriority.UseBorders = false;
            this.lblGrobkostenText.StylePriority.UseFont = false;
            this.lblGrobkostenText.StylePriority.UseTextAlignment = false;
            this.lblGrobkostenText.Text = "Geschätzte Grobkosten pauschal für o. g. Untersuchungsprogramm: ";
            this.lblGrobkostenText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblSumme
            // 
            this.lblSumme.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.lblSumme.Dpi = 254F;
            this.lblSumme.Font = new DevExpress.Drawing.DXFont("Arial", 9F, ((DevExpress.Drawing.DXFontStyle)((DevExpress.Drawing.DXFontStyle.Regular | DevExpress.Drawing.DXFontStyle.Bold))));
            this.lblSumme.LocationFloat = new DevExpress.Utils.PointFloat(709.3582F, 0F);
            this.lblSumme.Name = "lblSumme";
            this.lblSumme.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblSumme.SizeF = new System.Drawing.SizeF(157.1418F, 70F);
            this.lblSumme.StylePriority.UseBorders = false;
            this.lblSumme.StylePriority.UseFont = false;
            this.lblSumme.StylePriority.UseTextAlignment = false;
            this.lblSumme.Text = "Summe:";
            this.lblSumme.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // tblSumme
            // 
            this.tblSumme.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.tblSumme.Dpi = 254F;
            this.tblSumme.Font = new DevExpress.Drawing.DXFont("Arial", 9F, ((DevExpress.Drawing.DXFontStyle)((DevExpress.Drawing.DXFontStyle.Regular | DevExpress.Drawing.DXFontStyle.Bold))));
            this.tblSumme.LocationFloat = new DevExpress.Utils.PointFloat(866.5F, 0F);
            this.tblSumme.Name = "tblSumme";
            this.tblSumme.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.trSumme});
            this.tblSumme.SizeF = new System.Drawing.SizeF(717.2467F, 70F);
            this.tblSumme.StylePriority.UseBorders = false;
            this.tblSumme.StylePriority.UseFont = false;
            this.tblSumme.StylePriority.UseTextAlignment = false;
            this.tblSumme.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // trSumme
            // 
            this.trSumme.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.tcSummeProbeDaten,
            this.tcSummeAnalytikDaten});
            this.trSumme.Dpi = 254F;
            this.trSumme.Name = "trSumme";
            this.trSumme.Weight = 0.8230967753048001D;
            // 
            // tcSummeProbeDaten
            // 
            this.tcSummeProbeDaten.Dpi = 254F;
            this.tcSummeProbeDaten.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.tcSummeProbeDaten.Multiline = true;
            this.tcSummeProbeDaten.Name = "tcSummeProbeDaten";
            this.tcSummeProbeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 5, 0, 254F);
            this.tcSummeProbeDaten.StylePriority.UseFont = false;
            this.tcSummeProbeDaten.StylePriority.UsePadding = false;
            this.tcSummeProbeDaten.StylePriority.UseTextAlignment = false;
            this.tcSummeProbeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.tcSummeProbeDaten.Weight = 1.3631339701259669D;
            this.tcSummeProbeDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.tcSummeProbeDaten_BeforePrint);
            // 
            // tcSummeAnalytikDaten
            // 
            this.tcSummeAnalytikDaten.Dpi = 254F;
            this.tcSummeAnalytikDaten.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.tcSummeAnalytikDaten.Multiline = true;
            this.tcSummeAnalytikDaten.Name = "tcSummeAnalytikDaten";
            this.tcSummeAnalytikDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 5, 0, 254F);
            this.tcSummeAnalytikDaten.StylePriority.UseFont = false;
            this.tcSummeAnalytikDaten.StylePriority.UsePadding = false;
            this.tcSummeAnalytikDaten.StylePriority.UseTextAlignment = false;
            this.tcSummeAnalytikDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.tcSummeAnalytikDaten.Weight = 0.89745245114035586D;
            this.tcSummeAnalytikDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.tcSummeAnalytikDaten_BeforePrint);
            // 
            // tblHeader
            // 
            this.tblHeader.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.tblHeader.Dpi = 254F;
            this.tblHeader.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.tblHeader.LocationFloat = new DevExpress.Utils.PointFloat(4.000402F, 94.99986F);
            this.tblHeader.Name = "tblHeader";
            this.tblHeader.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.trHeader});
            this.tblHeader.SizeF = new System.Drawing.SizeF(1720F, 55F);
            this.tblHeader.StylePriority.UseBorders = false;
            this.tblHeader.StylePriority.UseFont = false;
            // 
            // trHeader
            // 
            this.trHeader.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.tcHeaderRaumart,
            this.tcHeaderBauteil,
            this.tcHeaderProbe,
            this.tcHeaderAnalytik,
            this.tcHeaderAnzahl});
            this.trHeader.Dpi = 254F;
            this.trHeader.Font = new DevExpress.Drawing.DXFont("Arial", 8F, ((DevExpress.Drawing.DXFontStyle)((DevExpress.Drawing.DXFontStyle.Regular | DevExpress.Drawing.DXFontStyle.Bold))));
            this.trHeader.Name = "trHeader";
            this.trHeader.StylePriority.UseFont = false;
            this.trHeader.StylePriority.UseTextAlignment = false;
            this.trHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.trHeader.Weight = 1D;
            // 
            // tcHeaderRaumart
            // 
            this.tcHeaderRaumart.Dpi = 254F;
            this.tcHeaderRaumart.Name = "tcHeaderRaumart";
            this.tcHeaderRaumart.Text = "Raumart";
            this.tcHeaderRaumart.Weight = 0.36428470113849803D;
            // 
            // tcHeaderBauteil
            // 
            this.tcHeaderBauteil.Dpi = 254F;
            this.tcHeaderBauteil.Name = "tcHeaderBauteil";
            this.tcHeaderBauteil.Text = "Bauteil";
            this.tcHeaderBauteil.Weight = 0.6360526514632161D;
            // 
            // tcHeaderAnzahl
            // 
            this.tcHeaderAnzahl.Dpi = 254F;
            this.tcHeaderAnzahl.Name = "tcHeaderAnzahl";
            this.tcHeaderAnzahl.Text = "Anzahl";
            this.tcHeaderAnzahl.Weight = 0.16219745230013774D;
            // 
            // lblUntersuchungsprogramm
            // 
            this.lblUntersuchungsprogramm.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.lblUntersuchungsprogramm.Dpi = 254F;
            this.lblUntersuchungsprogramm.Font = new DevExpress.Drawing.DXFont("Arial", 11F, ((DevExpress.Drawing.DXFontStyle)((DevExpress.Drawing.DXFontStyle.Regular | DevExpress.Drawing.DXFontStyle.Bold))));
            this.lblUntersuchungsprogramm.LocationFloat = new DevExpress.Utils.PointFloat(4.000402F, 0F);
            this.lblUntersuchungsprogramm.Name = "lblUntersuchungsprogramm";
            this.lblUntersuchungsprogramm.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 10, 0, 254F);
            this.lblUntersuchungsprogramm.SizeF = new System.Drawing.SizeF(1720F, 79.99996F);
            this.lblUntersuchungsprogramm.StylePriority.UseBorders = false;
            this.lblUntersuchungsprogramm.StylePriority.UseFont = false;
            this.lblUntersuchungsprogramm.StylePriority.UsePadding = false;
            this.lblUntersuchungsprogramm.StylePriority.UseTextAlignment = false;
            this.lblUntersuchungsprogramm.Text = "Untersuchungsprogramm für die technische Untersuchung bei {0}";
            this.lblUntersuchungsprogramm.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblEmpfehlungDurchDaten,
            this.lblEmpfehlungDurchText,
            this.lblLiegenschaftText,
            this.pbLageplan,
            this.lblLiegenschaftBereichDaten,
            this.pbLandeswappenReportHeader,
            this.lblHochbauamtReportHeader,
            this.lblAdresseHochbauamtReportHeader,
            this.lblWeNummernDaten,
            this.lblUeberschrift,
            this.lblGebaeudeText,
            this.lblGebaeudeDaten,
            this.lblLiegenschaftDaten});
            this.ReportHeader.Dpi = 254F;
            this.ReportHeader.HeightF = 924F;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // lblEmpfehlungDurchDaten
            // 
            this.lblEmpfehlungDurchDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblEmpfehlungDurchDaten.CanGrow = false;
            this.lblEmpfehlungDurchDaten.Dpi = 254F;
            this.lblEmpfehlungDurchDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this.lblEmpfehlungDurchDaten.LocationFloat = new DevExpress.Utils.PointFloat(464.0001F, 828.9999F);
            this.lblEmpfehlungDurchDaten.Multiline = true;
            this.lblEmpfehlungDurchDaten.Name = "lblEmpfehlungDurchDaten";
            this.lblEmpfehlungDurchDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            this.lblEmpfehlungDurchDaten.SizeF = new System.Drawing.SizeF(1260F, 95F);
            this.lblEmpfehlungDurchDaten.StylePriority.UseBorders = false;
            this.lblEmpfehlungDurchDaten.StylePriority.UseFont = false;
            this.lblEmpfehlungDurchDaten.StylePriority.UsePadding = false;
            this.lblEmpfehlungDurchDaten.StylePriority.UseTextAlignment = false;
            this.lblEmpfehlungDurchDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblEmpfehlungDurchText
            // 
            this.lblEmpfehlungDurchText.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblEmpfehlungDurchText.Dpi = 254F;
            this.lblEmpfehlungDurchText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, ((DevExpress.Drawing.DXFontStyle)((DevExpress.Drawing.DXFontStyle.Regular | DevExpress.Drawing.DXFontStyle.Bold))));
            this.lblEmpfehlungDurchText.LocationFloat = new DevExpress.Utils.PointFloat(4.00024F, 828.9999F);
            this.lblEmpfehlungDurchText.Name = "lblEmpfehlungDurchText";
            this.lblEmpfehlungDurchText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            this.lblEmpfehlungDurchText.SizeF = new System.Drawing.SizeF(459.9997F, 95F);
            this.lblEmpfehlungDurchText.StylePriority.UseBorders = false;
            this.lblEmpfehlungDurchText.StylePriority.UseFont = false;
            this.lblEmpfehlungDurchText.StylePriority.UsePadding = false;
            this.lblEmpfehlungDurchText.StylePriority.UseTextAlignment = false;
            this.lblEmpfehlungDurchText.Text = "Empfehlung ausgesprochen durch:";
            this.lblEmpfehlungDurchText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblLiegenschaftText
            // 
            this.lblLiegenschaftText.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblLiegenschaftText.Dpi = 254F;
            this.lblLiegenschaftText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, ((DevExpress.Drawing.DXFontStyle)((DevExpress.Drawing.DXFontStyle.Regular | DevExpress.Drawing.DXFontStyle.Bold))));
            this.lblLiegenschaftText.LocationFloat = new DevExpress.Utils.PointFloat(3.999939F, 239F);
            this.lblLiegenschaftText.Name = "lblLiegenschaftText";
            this.lblLiegenschaftText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            this.lblLiegenschaftText.SizeF = new System.Drawing.SizeF(460F, 495F);
            this.lblLiegenschaftText.StylePriority.UseBorders = false;
            this.lblLiegenschaftText.StylePriority.UseFont = false;
            this.lblLiegenschaftText.StylePriority.UsePadding = false;
            this.lblLiegenschaftText.Text = "Liegenschaft";
            // 
            // pbLageplan
            // 
            this.pbLageplan.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pbLageplan.Dpi = 254F;
            this.pbLageplan.LocationFloat = new DevExpress.Utils.PointFloat(924.0001F, 238.9999F);
            this.pbLageplan.Name = "pbLageplan";
            this.pbLageplan.Padding = new DevExpress.XtraPrinting.PaddingInfo(20, 20, 20, 20, 254F);
            this.pbLageplan.SizeF = new System.Drawing.SizeF(800F, 495F);
            this.pbLageplan.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            this.pbLageplan.StylePriority.UseBorders = false;
            this.pbLageplan.StylePriority.UsePadding = false;
            // 
            // lblLiegenschaftBereichDaten
            // 
            this.lblLiegenschaftBereichDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            this.lblLiegenschaftBereichDaten.CanGrow = false;
            this.lblLiegenschaftBereichDaten.Dpi = 254F;
            this.lblLiegenschaftBereichDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, ((DevExpress.Drawing.DXFontStyle)((DevExpress.Drawing.DXFontStyle.Regular | DevExpress.Drawing.DXFontStyle.Bold))));
            this.lblLiegenschaftBereichDaten.LocationFloat = new DevExpress.Utils.PointFloat(463.9996F, 389.0001F);
            this.lblLiegenschaftBereichDaten.Name = "lblLiegenschaftBereichDaten";
            this.lblLiegenschaftBereichDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            this.lblLiegenschaftBereichDaten.SizeF = new System.Drawing.SizeF(460F, 130F);
            this.lblLiegenschaftBereichDaten.StylePriority.UseBorders = false;
            this.lblLiegenschaftBereichDaten.StylePriority.UseFont = false;
            this.lblLiegenschaftBereichDaten.StylePriority.UsePadding = false;
            // 
            // pbLandeswappenReportHeader
            // 
            this.pbLandeswappenReportHeader.Dpi = 254F;
            this.pbLandeswappenReportHeader.Image = ((System.Drawing.Image)(resources.GetObject("pbLandeswappenReportHeader.Image")));
            this.pbLandeswappenReportHeader.LocationFloat = new DevExpress.Utils.PointFloat(4.000262F, 6.103516E-05F);
            this.pbLandeswappenReportHeader.Name = "pbLandeswappenReportHeader";
            this.pbLandeswappenReportHeader.SizeF = new System.Drawing.SizeF(120F, 120F);
            this.pbLandeswappenReportHeader.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // lblHochbauamtReportHeader
            // 
            this.lblHochbauamtReportHeader.CanGrow = false;
            this.lblHochbauamtReportHeader.Dpi = 254F;
            this.lblHochbauamtReportHeader.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this.lblHochbauamtReportHeader.LocationFloat = new DevExpress.Utils.PointFloat(164.0001F, 6.103516E-05F);
            this.lblHochbauamtReportHeader.Name = "lblHochbauamtReportHeader";
            this.lblHochbauamtReportHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHochbauamtReportHeader.SizeF = new System.Drawing.SizeF(800F, 120F);
            this.lblHochbauamtReportHeader.StylePriority.UseFont = false;
            this.lblHochbauamtReportHeader.StylePriority.UseTextAlignment = false;
            this.lblHochbauamtReportHeader.Text = "MUSTERBEHÖRDE BEISPIELSTADT";
            this.lblHochbauamtReportHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblAdresseHochbauamtReportHeader
            // 
            this.lblAdresseHochbauamtReportHeader.CanGrow = false;
            this.lblAdresseHochbauamtReportHeader.Dpi = 254F;
            this.lblAdresseHochbauamtReportHeader.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.lblAdresseHochbauamtReportHeader.LocationFloat = new DevExpress.Utils.PointFloat(1088F, 0F);
            this.lblAdresseHochbauamtReportHeader.Name = "lblAdresseHochbauamtReportHeader";
            this.lblAdresseHochbauamtReportHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAdresseHochbauamtReportHeader.SizeF = new System.Drawing.SizeF(636.0001F, 120F);
            this.lblAdresseHochbauamtReportHeader.StylePriority.UseFont = false;
            this.lblAdresseHochbauamtReportHeader.StylePriority.UseTextAlignment = false;
            this.lblAdresseHochbauamtReportHeader.Text = "Musterweg 1 12345 Beispielstadt";
            this.lblAdresseHochbauamtReportHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblUeberschrift
            // 
            this.lblUeberschrift.Dpi = 254F;
            this.lblUeberschrift.Font = new DevExpress.Drawing.DXFont("Arial", 11F, ((DevExpress.Drawing.DXFontStyle)((DevExpress.Drawing.DXFontStyle.Regular | DevExpress.Drawing.DXFontStyle.Bold))));
            this.lblUeberschrift.LocationFloat = new DevExpress.Utils.PointFloat(3.999917F, 149.0001F);
            this.lblUeberschrift.Name = "lblUeberschrift";
            this.lblUeberschrift.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblUeberschrift.SizeF = new System.Drawing.SizeF(1720F, 90F);
            this.lblUeberschrift.StylePriority.UseFont = false;
            this.lblUeberschrift.Text = "Anlage A4 Empfehlung für den Umfang der tech. Untersuchung für {0}";
            // 
            // lblGebaeudeText
            // 
            this.lblGebaeudeText.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.lblGebaeudeText.Dpi = 254F;
            this.lblGebaeudeText.Font = new DevExpress.Drawing.DXFont("Arial", 12F, ((DevExpress.Drawing.DXFontStyle)((DevExpress.Drawing.DXFontStyle.Regular | DevExpress.Drawing.DXFontStyle.Bold))));
            this.lblGebaeudeText.LocationFloat = new DevExpress.Utils.PointFloat(3.999917F, 733.9999F);
            this.lblGebaeudeText.Name = "lblGebaeudeText";
            this.lblGebaeudeText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            this.lblGebaeudeText.SizeF = new System.Drawing.SizeF(290F, 95F);
            this.lblGebaeudeText.StylePriority.UseBorders = false;
            this.lblGebaeudeText.StylePriority.UseFont = false;
            this.lblGebaeudeText.StylePriority.UsePadding = false;
            this.lblGebaeudeText.StylePriority.UseTextAlignment = false;
            this.lblGebaeudeText.Text = "Gebäude Nr.";
            this.lblGebaeudeText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 254F;
            this.TopMargin.HeightF = 99F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // pbLandeswappen
            // 
            this.pbLandeswappen.Dpi = 254F;
            this.pbLandeswappen.Image = ((System.Drawing.Image)(resources.GetObject("pbLandeswappen.Image")));
            this.pbLandeswappen.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777F, 0F);
            this.pbLandeswappen.Name = "pbLandeswappen";
            this.pbLandeswappen.SizeF = new System.Drawing.SizeF(120F, 120F);
            this.pbLandeswappen.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // lblAdresseHochbauamt
            // 
            this.lblAdresseHochbauamt.CanGrow = false;
            this.lblAdresseHochbauamt.Dpi = 254F;
            this.lblAdresseHochbauamt.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.lblAdresseHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(1088F, 0F);
            this.lblAdresseHochbauamt.Name = "lblAdresseHochbauamt";
            this.lblAdresseHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAdresseHochbauamt.SizeF = new System.Drawing.SizeF(636.0001F, 120F);
            this.lblAdresseHochbauamt.StylePriority.UseFont = false;
            this.lblAdresseHochbauamt.StylePriority.UseTextAlignment = false;
            this.lblAdresseHochbauamt.Text = "Musterweg 1 12345 Beispielstadt";
            this.lblAdresseHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblAdresseHochbauamt,
            this.lblHochbauamt,
            this.pbLandeswappen});
            this.PageHeader.Dpi = 254F;
            this.PageHeader.HeightF = 149F;
            this.PageHeader.Name = "PageHeader";
            this.PageHeader.PrintOn = DevExpress.XtraReports.UI.PrintOnPages.NotWithReportHeader;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 254F;
            this.BottomMargin.HeightF = 127F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // DetailReport
            // 
            this.DetailReport.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail1,
            this.GroupHeader1,
            this.GroupFooter1});
            this.DetailReport.Dpi = 254F;
            this.DetailReport.Level = 0;
            this.DetailReport.Name = "DetailReport";
            // 
            // Detail1
            // 
            this.Detail1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.tblDetail});
            this.Detail1.Dpi = 254F;
            this.Detail1.HeightF = 55F;
            this.Detail1.Name = "Detail1";
            // 
            // GroupHeader1
            // 
            this.GroupHeader1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblUntersuchungsprogramm,
            this.tblHeader});
            this.GroupHeader1.Dpi = 254F;
            this.GroupHeader1.GroupUnion = DevExpress.XtraReports.UI.GroupUnion.WithFirstDetail;
            this.GroupHeader1.HeightF = 149.9998F;
            this.GroupHeader1.Name = "GroupHeader1";
            this.GroupHeader1.RepeatEveryPage = true;
            // 
            // GroupFooter1
            // 
            this.GroupFooter1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.tblSumme,
            this.lblGrobkostenDaten,
            this.lblSumme,
            this.lblGrobkostenText});
            this.GroupFooter1.Dpi = 254F;
            this.GroupFooter1.GroupUnion = DevExpress.XtraReports.UI.GroupFooterUnion.WithLastDetail;
            this.GroupFooter1.HeightF = 185.2083F;
            this.GroupFooter1.Name = "GroupFooter1";
            // 
            // ReportAnlage4_Untersuchung
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.PageFooter,
            this.PageHeader,
            this.ReportHeader,
            this.DetailReport});
            this.Dpi = 254F;
            this.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.Margins = new DevExpress.Drawing.DXMargins(249F, 124F, 99F, 127F);
            this.PageHeight = 2970;
            this.PageWidth = 2100;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.SnapGridSize = 31.75F;
            this.Version = "12.2";
            this.DataSourceDemanded += new System.EventHandler<System.EventArgs>(this.ReportAnlage4_Untersuchung_neu_DataSourceDemanded);
            ((System.ComponentModel.ISupportInitialize)(this.tblDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tblSumme)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tblHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraReports.UI.XRTableRow trDetail;
        private DevExpress.XtraReports.UI.XRTableCell tcDetailAnalytikDaten;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderAnalytik;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileRo;
        private DevExpress.XtraReports.UI.XRLabel lblLiegenschaftDaten;
        private DevExpress.XtraReports.UI.XRLabel lblWeNummernDaten;
        private DevExpress.XtraReports.UI.XRLabel lblGrobkostenDaten;
        private DevExpress.XtraReports.UI.XRTable tblDetail;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileLu;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileLo;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfoFusszeile;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderProbe;
        private DevExpress.XtraReports.UI.XRLabel lblHochbauamt;
        private DevExpress.XtraReports.UI.XRLabel lblGebaeudeDaten;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel lblGrobkostenText;
        private DevExpress.XtraReports.UI.XRLabel lblSumme;
        private DevExpress.XtraReports.UI.XRTable tblSumme;
        private DevExpress.XtraReports.UI.XRTableRow trSumme;
        private DevExpress.XtraReports.UI.XRTableCell tcSummeProbeDaten;
        private DevExpress.XtraReports.UI.XRTableCell tcSummeAnalytikDaten;
        private DevExpress.XtraReports.UI.XRTable tblHeader;
        private DevExpress.XtraReports.UI.XRTableRow trHeader;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderRaumart;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderBauteil;
        private DevExpress.XtraReports.UI.XRLabel lblUntersuchungsprogramm;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.XRLabel lblEmpfehlungDurchDaten;
        private DevExpress.XtraReports.UI.XRLabel lblEmpfehlungDurchText;
        private DevExpress.XtraReports.UI.XRLabel lblLiegenschaftText;
        private DevExpress.XtraReports.UI.XRPictureBox pbLageplan;
        private DevExpress.XtraReports.UI.XRLabel lblLiegenschaftBereichDaten;
        private DevExpress.XtraReports.UI.XRPictureBox pbLandeswappenReportHeader;
        private DevExpress.XtraReports.UI.XRLabel lblHochbauamtReportHeader;
        private DevExpress.XtraReports.UI.XRLabel lblAdresseHochbauamtReportHeader;
        private DevExpress.XtraReports.UI.XRLabel lblUeberschrift;
        private DevExpress.XtraReports.UI.XRLabel lblGebaeudeText;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.XRPictureBox pbLandeswappen;
        private DevExpress.XtraReports.UI.XRLabel lblAdresseHochbauamt;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.XRTableCell tcDetailRaumartDaten;
        private DevExpress.XtraReports.UI.XRTableCell tcDetailBauteilDaten;
        private DevExpress.XtraReports.UI.XRTableCell tcDetailProbeDaten;
        private DevExpress.XtraReports.UI.XRTableCell tcDetailAnzahlDaten;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderAnzahl;
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport;
        private DevExpress.XtraReports.UI.DetailBand Detail1;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;

        /// <summary>
        /// These three parallel lists are filled row by row during binding and read only by the
        /// footer summaries. _proben and _analysen may hold nulls; _anzahl holds 0 for empty
        /// counts.
        /// </summary>
        private System.Collections.Generic.List<string> _proben;
        private System.Collections.Generic.List<string> _analysen;
        private System.Collections.Generic.List<int> _anzahl;
    }
}
