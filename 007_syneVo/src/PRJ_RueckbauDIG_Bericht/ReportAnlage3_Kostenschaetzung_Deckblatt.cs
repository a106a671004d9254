/*
 * Builds a one-page A4 cover sheet for the cost estimate, laid out in tenths of a millimetre, with
 * a page header, a page footer and four right-aligned labels. Callers change it only through three
 * write-only properties that rewrite label text or page-info format after construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace PRJ_RueckbauDIG_Bericht {
    public partial class ReportAnlage3_Kostenschaetzung_Deckblatt : XtraReport {
        private IContainer components;
        private DetailBand Detail;
        private XRPageInfo piSeitenanzahl;
        private XRLabel lblAnlage;
        private XRLabel lblBeschreibung;
        private XRLabel lblFusszeileLu;
        private XRPageInfo xrPageInfoFusszeile;
        private TopMarginBand TopMargin;
        private XRLine xrLine2;
        private XRPictureBox pbLandeswappen;
        private XRLabel lblFusszeileLo;
        private XRLabel lblFusszeileRo;
        private BottomMarginBand BottomMargin;
        private PageFooterBand PageFooter;
        private PageHeaderBand PageHeader;
        private XRLabel lblAdresseHochbauamt;
        private XRLabel lblHochbauamt;
        private XRLabel lblGebaeude;

        public string FusszeileLiegenschaft {
            set => lblFusszeileLu.Text = value;
        }

        /// <summary>
        /// Fills the {0} placeholder in the designer text. A second set finds no placeholder left,
        /// so only the first value stays.
        /// </summary>
        public string GebaeudeNummer {set => lblGebaeude.Text = string.Format(lblGebaeude.Text, value);}

        /// <summary>
        /// Writes the count into the format as literal text, so the printed number is the given
        /// value rather than the total page count.
        /// </summary>
        public int Seitenanzahl {set => piSeitenanzahl.Format = $"Seitenanzahl: {value}";}

        public ReportAnlage3_Kostenschaetzung_Deckblatt() { InitializeComponent(); }

        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportAnlage3_Kostenschaetzung_Deckblatt));
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.lblGebaeude = new DevExpress.XtraReports.UI.XRLabel();
            this.piSeitenanzahl = new DevExpress.XtraReports.UI.XRPageInfo();
            this.lblAnlage = new DevExpress.XtraReports.UI.XRLabel();
            this.lblBeschreibung = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFusszeileLu = new DevExpress.XtraReports.UI.XRLabel();
            this.xrPageInfoFusszeile = new DevExpress.XtraReports.UI.XRPageInfo();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.xrLine2 = new DevExpress.XtraReports.UI.XRLine();
            this.pbLandeswappen = new DevExpress.XtraReports.UI.XRPictureBox();
            this.lblFusszeileLo = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFusszeileRo = new DevExpress.XtraReports.UI.XRLabel();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.lblAdresseHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            this.lblHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.lblGebaeude, this.piSeitenanzahl, this.lblAnlage, this.lblBeschreibung });
            this.Detail.Dpi = 254F;
            this.Detail.HeightF = 2469F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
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
            this.lblGebaeude.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // piSeitenanzahl
            // 
            this.piSeitenanzahl.Dpi = 254F;
            this.piSeitenanzahl.Font = new DevExpress.Drawing.DXFont("Arial", 15F);
            this.piSeitenanzahl.Format = "Seitenanzahl: {0}";
            this.piSeitenanzahl.LocationFloat = new DevExpress.Utils.PointFloat(928.0001F, 2304F);
            this.piSeitenanzahl.Name = "piSeitenanzahl";
            this.piSeitenanzahl.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.piSeitenanzahl.PageInfo = DevExpress.XtraPrinting.PageInfo.Total;
            this.piSeitenanzahl.SizeF = new System.Drawing.SizeF(799.9998F, 70F);
            this.piSeitenanzahl.StylePriority.UseFont = false;
            this.piSeitenanzahl.StylePriority.UseTextAlignment = false;
            this.piSeitenanzahl.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblAnlage
            // 
            this.lblAnlage.Dpi = 254F;
            this.lblAnlage.Font = new DevExpress.Drawing.DXFont("Arial", 15F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblAnlage.LocationFloat = new DevExpress.Utils.PointFloat(928.0001F, 2124F);
            this.lblAnlage.Name = "lblAnlage";
            this.lblAnlage.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAnlage.SizeF = new System.Drawing.SizeF(799.9998F, 70F);
            this.lblAnlage.StylePriority.UseFont = false;
            this.lblAnlage.StylePriority.UseTextAlignment = false;
            this.lblAnlage.Text = "Anlage A3";
            this.lblAnlage.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblBeschreibung
            // 
            this.lblBeschreibung.Dpi = 254F;
            this.lblBeschreibung.Font = new DevExpress.Drawing.DXFont("Arial", 15F);
            this.lblBeschreibung.LocationFloat = new DevExpress.Utils.PointFloat(927.9999F, 2214F);
            this.lblBeschreibung.Name = "lblBeschreibung";
            this.lblBeschreibung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBeschreibung.SizeF = new System.Drawing.SizeF(800F, 70F);
            this.lblBeschreibung.StylePriority.UseFont = false;
            this.lblBeschreibung.StylePriority.UseTextAlignment = false;
            this.lblBeschreibung.Text = "Kostenschätzung";
            this.lblBeschreibung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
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
            this.lblFusszeileLu.Text = "Ehem. US-Liegenschaft MS, ...";
            this.lblFusszeileLu.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrPageInfoFusszeile
            // 
            this.xrPageInfoFusszeile.Dpi = 254F;
            this.xrPageInfoFusszeile.Format = "Stand: {0:d}";
            this.xrPageInfoFusszeile.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 84.99998F);
            this.xrPageInfoFusszeile.Name = "xrPageInfoFusszeile";
            this.xrPageInfoFusszeile.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrPageInfoFusszeile.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            this.xrPageInfoFusszeile.SizeF = new System.Drawing.SizeF(300F, 40F);
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 254F;
            this.TopMargin.HeightF = 99F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLine2
            // 
            this.xrLine2.Dpi = 254F;
            this.xrLine2.LineWidth = 3;
            this.xrLine2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.144409E-05F);
            this.xrLine2.Name = "xrLine2";
            this.xrLine2.SizeF = new System.Drawing.SizeF(1728F, 10F);
            // 
            // pbLandeswappen
            // 
            this.pbLandeswappen.Dpi = 254F;
            this.pbLandeswappen.Image = (System.Drawing.Image)resources.GetObject("pbLandeswappen.Image");
            this.pbLandeswappen.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777F, 0F);
            this.pbLandeswappen.Name = "pbLandeswappen";
            this.pbLandeswappen.SizeF = new System.Drawing.SizeF(120F, 120F);
            this.pbLandeswappen.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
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
            // lblFusszeileRo
            // 
            this.lblFusszeileRo.Dpi = 254F;
            this.lblFusszeileRo.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblFusszeileRo.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 30.00012F);
            this.lblFusszeileRo.Multiline = true;
            this.lblFusszeileRo.Name = "lblFusszeileRo";
            this.lblFusszeileRo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFusszeileRo.SizeF = new System.Drawing.SizeF(300.0001F, 40F);
            this.lblFusszeileRo.StylePriority.UseFont = false;
            this.lblFusszeileRo.Text = "Anlage A3";
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 254F;
            this.BottomMargin.HeightF = 127F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // PageFooter
            // 
            this.PageFooter.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.lblFusszeileLo, this.lblFusszeileLu, this.xrLine2, this.lblFusszeileRo, this.xrPageInfoFusszeile });
            this.PageFooter.Dpi = 254F;
            this.PageFooter.HeightF = 125F;
            this.PageFooter.Name = "PageFooter";
            this.PageFooter.StylePriority.UseBorders = false;
            this.PageFooter.StylePriority.UseTextAlignment = false;
            this.PageFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.lblAdresseHochbauamt, this.lblHochbauamt, this.pbLandeswappen });
            this.PageHeader.Dpi = 254F;
            this.PageHeader.HeightF = 149F;
            this.PageHeader.Name = "PageHeader";
            // 
            // lblAdresseHochbauamt
            // 
            this.lblAdresseHochbauamt.CanGrow = false;
            this.lblAdresseHochbauamt.Dpi = 254F;
            this.lblAdresseHochbauamt.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.lblAdresseHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(1088F, 0F);
            this.lblAdresseHochbauamt.Name = "lblAdresseHochbauamt";
            this.lblAdresseHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAdresseHochbauamt.SizeF = new System.Drawing.SizeF(640F, 120F);
            this.lblAdresseHochbauamt.StylePriority.UseFont = false;
            this.lblAdresseHochbauamt.StylePriority.UseTextAlignment = false;
            this.lblAdresseHochbauamt.Text = "Musterweg 1 12345 Musterstadt";
            this.lblAdresseHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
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
            // ReportAnlage3_Kostenschaetzung_Deckblatt
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { this.Detail, this.TopMargin, this.BottomMargin, this.PageFooter, this.PageHeader });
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
    }
}
