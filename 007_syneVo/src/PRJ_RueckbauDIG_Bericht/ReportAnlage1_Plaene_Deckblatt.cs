/*
 * Builds a one-page A4 cover sheet for the plan appendix as a DevExpress report, with all
 * positions and sizes in tenths of a millimetre. The header holds a picture and two fixed labels.
 * The detail band holds the building, appendix, description and page-count lines. The footer holds
 * a rule line, labels and the print date. After construction, callers fill the variable text
 * through the write-only properties at the end.
 */
namespace PRJ_RueckbauDIG_Bericht
{
    public class ReportAnlage1_Plaene_Deckblatt : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ReportAnlage1_Plaene_Deckblatt()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportAnlage1_Plaene_Deckblatt));
            this.lblHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.lblGebaeude = new DevExpress.XtraReports.UI.XRLabel();
            this.piSeitenanzahl = new DevExpress.XtraReports.UI.XRPageInfo();
            this.lblAnlage = new DevExpress.XtraReports.UI.XRLabel();
            this.lblBeschreibung = new DevExpress.XtraReports.UI.XRLabel();
            this.xrPageInfoFusszeile = new DevExpress.XtraReports.UI.XRPageInfo();
            this.lblFusszeileRo = new DevExpress.XtraReports.UI.XRLabel();
            this.pbLandeswappen = new DevExpress.XtraReports.UI.XRPictureBox();
            this.lblAdresseHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.lblFusszeileLo = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFusszeileLu = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine2 = new DevExpress.XtraReports.UI.XRLine();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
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
            this.lblHochbauamt.Text = "LANDESBAUBEHÖRDE MUSTERSTADT";
            this.lblHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblGebaeude,
            this.piSeitenanzahl,
            this.lblAnlage,
            this.lblBeschreibung});
            this.Detail.Dpi = 254F;
            this.Detail.HeightF = 2469F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // lblGebaeude
            // 
            this.lblGebaeude.Dpi = 254F;
            this.lblGebaeude.Font = new DevExpress.Drawing.DXFont("Arial", 15F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblGebaeude.LocationFloat = new DevExpress.Utils.PointFloat(928F, 2034F);
            this.lblGebaeude.Name = "lblGebaeude";
            this.lblGebaeude.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblGebaeude.SizeF = new System.Drawing.SizeF(798.9997F, 70F);
            this.lblGebaeude.StylePriority.UseFont = false;
            this.lblGebaeude.StylePriority.UseTextAlignment = false;
            this.lblGebaeude.Text = "Gebäude Nr. {0}";
            this.lblGebaeude.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // piSeitenanzahl
            // 
            this.piSeitenanzahl.Dpi = 254F;
            this.piSeitenanzahl.Font = new DevExpress.Drawing.DXFont("Arial", 15F);
            this.piSeitenanzahl.Format = "Seitenanzahl: {0}";
            this.piSeitenanzahl.LocationFloat = new DevExpress.Utils.PointFloat(928.0002F, 2304F);
            this.piSeitenanzahl.Name = "piSeitenanzahl";
            this.piSeitenanzahl.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.piSeitenanzahl.PageInfo = DevExpress.XtraPrinting.PageInfo.Total;
            this.piSeitenanzahl.SizeF = new System.Drawing.SizeF(798.9997F, 70F);
            this.piSeitenanzahl.StylePriority.UseFont = false;
            this.piSeitenanzahl.StylePriority.UseTextAlignment = false;
            this.piSeitenanzahl.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblAnlage
            // 
            this.lblAnlage.Dpi = 254F;
            this.lblAnlage.Font = new DevExpress.Drawing.DXFont("Arial", 15F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblAnlage.LocationFloat = new DevExpress.Utils.PointFloat(928.0002F, 2124F);
            this.lblAnlage.Name = "lblAnlage";
            this.lblAnlage.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAnlage.SizeF = new System.Drawing.SizeF(798.9997F, 70F);
            this.lblAnlage.StylePriority.UseFont = false;
            this.lblAnlage.StylePriority.UseTextAlignment = false;
            this.lblAnlage.Text = "Anlage A1";
            this.lblAnlage.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblBeschreibung
            // 
            this.lblBeschreibung.Dpi = 254F;
            this.lblBeschreibung.Font = new DevExpress.Drawing.DXFont("Arial", 15F);
            this.lblBeschreibung.LocationFloat = new DevExpress.Utils.PointFloat(927.9999F, 2214F);
            this.lblBeschreibung.Name = "lblBeschreibung";
            this.lblBeschreibung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBeschreibung.SizeF = new System.Drawing.SizeF(798.9996F, 70F);
            this.lblBeschreibung.StylePriority.UseFont = false;
            this.lblBeschreibung.StylePriority.UseTextAlignment = false;
            this.lblBeschreibung.Text = "Kartographische Darstellung";
            this.lblBeschreibung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrPageInfoFusszeile
            // 
            this.xrPageInfoFusszeile.Dpi = 254F;
            this.xrPageInfoFusszeile.Format = "Stand: {0:d}";
            this.xrPageInfoFusszeile.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 84.99998F);
            this.xrPageInfoFusszeile.Name = "xrPageInfoFusszeile";
            this.xrPageInfoFusszeile.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrPageInfoFusszeile.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            this.xrPageInfoFusszeile.SizeF = new System.Drawing.SizeF(298.9995F, 40F);
            // 
            // lblFusszeileRo
            // 
            this.lblFusszeileRo.Dpi = 254F;
            this.lblFusszeileRo.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblFusszeileRo.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 30.00011F);
            this.lblFusszeileRo.Multiline = true;
            this.lblFusszeileRo.Name = "lblFusszeileRo";
            this.lblFusszeileRo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFusszeileRo.SizeF = new System.Drawing.SizeF(298.9998F, 40F);
            this.lblFusszeileRo.StylePriority.UseFont = false;
            this.lblFusszeileRo.Text = "Anlage A1";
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
            this.lblAdresseHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(1087F, 0F);
            this.lblAdresseHochbauamt.Name = "lblAdresseHochbauamt";
            this.lblAdresseHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAdresseHochbauamt.SizeF = new System.Drawing.SizeF(640F, 120F);
            this.lblAdresseHochbauamt.StylePriority.UseFont = false;
            this.lblAdresseHochbauamt.StylePriority.UseTextAlignment = false;
            this.lblAdresseHochbauamt.Text = "Musterweg 1 12345 Musterstadt";
            this.lblAdresseHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // PageFooter
            // 
            this.PageFooter.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblFusszeileLo,
            this.lblFusszeileLu,
            this.xrLine2,
            this.lblFusszeileRo,
            this.xrPageInfoFusszeile});
            this.PageFooter.Dpi = 254F;
            this.PageFooter.HeightF = 125F;
            this.PageFooter.Name = "PageFooter";
            this.PageFooter.StylePriority.UseBorders = false;
            this.PageFooter.StylePriority.UseTextAlignment = false;
            this.PageFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblFusszeileLo
            // 
            this.lblFusszeileLo.Dpi = 254F;
            this.lblFusszeileLo.LocationFloat = new DevExpress.Utils.PointFloat(0F, 30.00012F);
            this.lblFusszeileLo.Name = "lblFusszeileLo";
            this.lblFusszeileLo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFusszeileLo.SizeF = new System.Drawing.SizeF(400F, 40F);
            this.lblFusszeileLo.StylePriority.UseTextAlignment = false;
            this.lblFusszeileLo.Text = "Bausubstanz (Phase 1)";
            this.lblFusszeileLo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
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
            // xrLine2
            // 
            this.xrLine2.Dpi = 254F;
            this.xrLine2.LineWidth = 3F;
            this.xrLine2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrLine2.Name = "xrLine2";
            this.xrLine2.SizeF = new System.Drawing.SizeF(1727F, 10F);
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
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 254F;
            this.TopMargin.HeightF = 99F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 254F;
            this.BottomMargin.HeightF = 127F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // ReportAnlage1_Plaene_Deckblatt
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.PageFooter,
            this.PageHeader});
            this.Dpi = 254F;
            this.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.Margins = new DevExpress.Drawing.DXMargins(249F, 124F, 99F, 127F);
            this.PageHeight = 2970;
            this.PageWidth = 2100;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.SnapGridSize = 31.75F;
            this.Version = "12.2";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        public string FusszeileLiegenschaft
        {
            // Replaces the lower-left footer line outright.
            set { this.lblFusszeileLu.Text = value; }
        }
        
        public string GebaeudeNummer
        {
            // Uses the label's current text as the format template, so "Gebäude Nr. {0}" with "12"
            // becomes "Gebäude Nr. 12". Once set, the placeholder is gone, and later sets leave
            // the text unchanged.
            set { this.lblGebaeude.Text = string.Format(this.lblGebaeude.Text, value); }
        }

        public int Seitenanzahl
        {
            // Writes the given number into the Format itself, so 7 yields the fixed text
            // "Seitenanzahl: 7". This replaces the placeholder that showed the report's total page
            // count.
            set { this.piSeitenanzahl.Format = string.Format("Seitenanzahl: {0}", value); }
        }
        #endregion

        private DevExpress.XtraReports.UI.XRLabel lblHochbauamt;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRPageInfo piSeitenanzahl;
        private DevExpress.XtraReports.UI.XRLabel lblAnlage;
        private DevExpress.XtraReports.UI.XRLabel lblBeschreibung;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfoFusszeile;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileRo;
        private DevExpress.XtraReports.UI.XRPictureBox pbLandeswappen;
        private DevExpress.XtraReports.UI.XRLabel lblAdresseHochbauamt;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileLo;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileLu;
        private DevExpress.XtraReports.UI.XRLine xrLine2;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.XRLabel lblGebaeude;
    }
}
