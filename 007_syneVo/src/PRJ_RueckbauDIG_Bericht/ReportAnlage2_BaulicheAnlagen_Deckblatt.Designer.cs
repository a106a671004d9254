namespace PRJ_RueckbauDIG_Bericht
{
    partial class ReportAnlage2_BaulicheAnlagen_Deckblatt
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportAnlage2_BaulicheAnlagen_Deckblatt));
            lblHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            lblFusszeileLo = new DevExpress.XtraReports.UI.XRLabel();
            lblFusszeileLu = new DevExpress.XtraReports.UI.XRLabel();
            xrLine2 = new DevExpress.XtraReports.UI.XRLine();
            lblFusszeileRo = new DevExpress.XtraReports.UI.XRLabel();
            xrPageInfoFusszeile = new DevExpress.XtraReports.UI.XRPageInfo();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            lblAdresseHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            pbLandeswappen = new DevExpress.XtraReports.UI.XRPictureBox();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            lblGebaeude = new DevExpress.XtraReports.UI.XRLabel();
            piSeitenanzahl = new DevExpress.XtraReports.UI.XRPageInfo();
            lblAnlage = new DevExpress.XtraReports.UI.XRLabel();
            lblBeschreibung = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            // 
            // lblHochbauamt
            // 
            lblHochbauamt.CanGrow = false;
            lblHochbauamt.Dpi = 254F;
            lblHochbauamt.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(160.0003F, 0F);
            lblHochbauamt.Name = "lblHochbauamt";
            lblHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblHochbauamt.SizeF = new System.Drawing.SizeF(800F, 120F);
            lblHochbauamt.StylePriority.UseFont = false;
            lblHochbauamt.StylePriority.UseTextAlignment = false;
            lblHochbauamt.Text = "STAATLICHES HOCHBAUAMT MUSTERSTADT";
            lblHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // PageFooter
            // 
            PageFooter.Borders = DevExpress.XtraPrinting.BorderSide.None;
            PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { lblFusszeileLo, lblFusszeileLu, xrLine2, lblFusszeileRo, xrPageInfoFusszeile });
            PageFooter.Dpi = 254F;
            PageFooter.HeightF = 125F;
            PageFooter.Name = "PageFooter";
            PageFooter.StylePriority.UseBorders = false;
            PageFooter.StylePriority.UseTextAlignment = false;
            PageFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblFusszeileLo
            // 
            lblFusszeileLo.Dpi = 254F;
            lblFusszeileLo.LocationFloat = new DevExpress.Utils.PointFloat(0F, 30.00012F);
            lblFusszeileLo.Name = "lblFusszeileLo";
            lblFusszeileLo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblFusszeileLo.SizeF = new System.Drawing.SizeF(400F, 40F);
            lblFusszeileLo.StylePriority.UseTextAlignment = false;
            lblFusszeileLo.Text = "Bausubstanz (Phase 1)";
            lblFusszeileLo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblFusszeileLu
            // 
            lblFusszeileLu.CanGrow = false;
            lblFusszeileLu.Dpi = 254F;
            lblFusszeileLu.LocationFloat = new DevExpress.Utils.PointFloat(0F, 84.99998F);
            lblFusszeileLu.Name = "lblFusszeileLu";
            lblFusszeileLu.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblFusszeileLu.SizeF = new System.Drawing.SizeF(1428F, 40F);
            lblFusszeileLu.StylePriority.UseTextAlignment = false;
            lblFusszeileLu.Text = "Ehem. US-Liegenschaft MS, ...";
            lblFusszeileLu.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLine2
            // 
            xrLine2.Dpi = 254F;
            xrLine2.LineWidth = 3F;
            xrLine2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.144409E-05F);
            xrLine2.Name = "xrLine2";
            xrLine2.SizeF = new System.Drawing.SizeF(1728F, 10F);
            // 
            // lblFusszeileRo
            // 
            lblFusszeileRo.Dpi = 254F;
            lblFusszeileRo.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            lblFusszeileRo.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 30.00012F);
            lblFusszeileRo.Multiline = true;
            lblFusszeileRo.Name = "lblFusszeileRo";
            lblFusszeileRo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblFusszeileRo.SizeF = new System.Drawing.SizeF(300.0001F, 40F);
            lblFusszeileRo.StylePriority.UseFont = false;
            lblFusszeileRo.Text = "Anlage A2";
            // 
            // xrPageInfoFusszeile
            // 
            xrPageInfoFusszeile.Dpi = 254F;
            xrPageInfoFusszeile.Format = "Stand: {0:d}";
            xrPageInfoFusszeile.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 84.99998F);
            xrPageInfoFusszeile.Name = "xrPageInfoFusszeile";
            xrPageInfoFusszeile.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrPageInfoFusszeile.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            xrPageInfoFusszeile.SizeF = new System.Drawing.SizeF(300F, 40F);
            // 
            // BottomMargin
            // 
            BottomMargin.Dpi = 254F;
            BottomMargin.HeightF = 127F;
            BottomMargin.Name = "BottomMargin";
            BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // PageHeader
            // 
            PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { lblAdresseHochbauamt, lblHochbauamt, pbLandeswappen });
            PageHeader.Dpi = 254F;
            PageHeader.HeightF = 149F;
            PageHeader.Name = "PageHeader";
            // 
            // lblAdresseHochbauamt
            // 
            lblAdresseHochbauamt.CanGrow = false;
            lblAdresseHochbauamt.Dpi = 254F;
            lblAdresseHochbauamt.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            lblAdresseHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(1088F, 0F);
            lblAdresseHochbauamt.Name = "lblAdresseHochbauamt";
            lblAdresseHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblAdresseHochbauamt.SizeF = new System.Drawing.SizeF(640F, 120F);
            lblAdresseHochbauamt.StylePriority.UseFont = false;
            lblAdresseHochbauamt.StylePriority.UseTextAlignment = false;
            lblAdresseHochbauamt.Text = "Musterstraße 1 12345 Musterstadt";
            lblAdresseHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // pbLandeswappen
            // 
            pbLandeswappen.Dpi = 254F;
            pbLandeswappen.Image = (System.Drawing.Image)resources.GetObject("pbLandeswappen.Image");
            pbLandeswappen.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777F, 0F);
            pbLandeswappen.Name = "pbLandeswappen";
            pbLandeswappen.SizeF = new System.Drawing.SizeF(120F, 120F);
            pbLandeswappen.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // TopMargin
            // 
            TopMargin.Dpi = 254F;
            TopMargin.HeightF = 99F;
            TopMargin.Name = "TopMargin";
            TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { lblGebaeude, piSeitenanzahl, lblAnlage, lblBeschreibung });
            Detail.Dpi = 254F;
            Detail.HeightF = 2469F;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblGebaeude
            // 
            lblGebaeude.Dpi = 254F;
            lblGebaeude.Font = new DevExpress.Drawing.DXFont("Arial", 15F, DevExpress.Drawing.DXFontStyle.Bold);
            lblGebaeude.LocationFloat = new DevExpress.Utils.PointFloat(929F, 2034F);
            lblGebaeude.Name = "lblGebaeude";
            lblGebaeude.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblGebaeude.SizeF = new System.Drawing.SizeF(798.9997F, 70F);
            lblGebaeude.StylePriority.UseFont = false;
            lblGebaeude.StylePriority.UseTextAlignment = false;
            lblGebaeude.Text = "Gebäude Nr. {0}";
            lblGebaeude.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // piSeitenanzahl
            // 
            piSeitenanzahl.Dpi = 254F;
            piSeitenanzahl.Font = new DevExpress.Drawing.DXFont("Arial", 15F);
            piSeitenanzahl.Format = "Seitenanzahl: {0}";
            piSeitenanzahl.LocationFloat = new DevExpress.Utils.PointFloat(928.0001F, 2304F);
            piSeitenanzahl.Name = "piSeitenanzahl";
            piSeitenanzahl.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            piSeitenanzahl.PageInfo = DevExpress.XtraPrinting.PageInfo.NumberOfTotal;
            piSeitenanzahl.SizeF = new System.Drawing.SizeF(799.9998F, 70F);
            piSeitenanzahl.StylePriority.UseFont = false;
            piSeitenanzahl.StylePriority.UseTextAlignment = false;
            piSeitenanzahl.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblAnlage
            // 
            lblAnlage.Dpi = 254F;
            lblAnlage.Font = new DevExpress.Drawing.DXFont("Arial", 15F, DevExpress.Drawing.DXFontStyle.Bold);
            lblAnlage.LocationFloat = new DevExpress.Utils.PointFloat(928.0001F, 2124F);
            lblAnlage.Name = "lblAnlage";
            lblAnlage.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblAnlage.SizeF = new System.Drawing.SizeF(799.9998F, 70F);
            lblAnlage.StylePriority.UseFont = false;
            lblAnlage.StylePriority.UseTextAlignment = false;
            lblAnlage.Text = "Anlage A2";
            lblAnlage.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblBeschreibung
            // 
            lblBeschreibung.Dpi = 254F;
            lblBeschreibung.Font = new DevExpress.Drawing.DXFont("Arial", 15F);
            lblBeschreibung.LocationFloat = new DevExpress.Utils.PointFloat(927.9999F, 2214F);
            lblBeschreibung.Name = "lblBeschreibung";
            lblBeschreibung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblBeschreibung.SizeF = new System.Drawing.SizeF(800F, 70F);
            lblBeschreibung.StylePriority.UseFont = false;
            lblBeschreibung.StylePriority.UseTextAlignment = false;
            lblBeschreibung.Text = "Datenblätter für bauliche Anlagen";
            lblBeschreibung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // ReportAnlage2_BaulicheAnlagen_Deckblatt
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { Detail, TopMargin, BottomMargin, PageFooter, PageHeader });
            Dpi = 254F;
            Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            Margins = new DevExpress.Drawing.DXMargins(249F, 124F, 99F, 127F);
            PageHeight = 2970;
            PageWidth = 2100;
            PaperKind = System.Drawing.Printing.PaperKind.A4;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            SnapGridSize = 31.75F;
            Version = "12.2";
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }

        #endregion

        private DevExpress.XtraReports.UI.XRLabel lblHochbauamt;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRLabel lblAdresseHochbauamt;
        private DevExpress.XtraReports.UI.XRPictureBox pbLandeswappen;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRPageInfo piSeitenanzahl;
        private DevExpress.XtraReports.UI.XRLabel lblAnlage;
        private DevExpress.XtraReports.UI.XRLabel lblBeschreibung;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileLo;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileLu;
        private DevExpress.XtraReports.UI.XRLine xrLine2;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileRo;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfoFusszeile;
        private DevExpress.XtraReports.UI.XRLabel lblGebaeude;
    }
}
