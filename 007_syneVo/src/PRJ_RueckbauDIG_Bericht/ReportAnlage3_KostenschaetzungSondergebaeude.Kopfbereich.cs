using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace PRJ_RueckbauDIG_Bericht
{
    public partial class ReportAnlage3_KostenschaetzungSondergebaeude : XtraReport, IReportAnlage3_Kostenschaetzung
    {
        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponentPart5()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportAnlage3_KostenschaetzungSondergebaeude));

            this.lblFusszeileRo.StylePriority.UseFont = false;
            this.lblFusszeileRo.Text = "Anlage A3";
            // 
            // lblAdresseHochbauamt
            // 
            this.lblAdresseHochbauamt.CanGrow = false;
            this.lblAdresseHochbauamt.Dpi = 254F;
            this.lblAdresseHochbauamt.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.lblAdresseHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(1088F, 0F);
            this.lblAdresseHochbauamt.Name = "lblAdresseHochbauamt";
            this.lblAdresseHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAdresseHochbauamt.SizeF = new System.Drawing.SizeF(639F, 120F);
            this.lblAdresseHochbauamt.StylePriority.UseFont = false;
            this.lblAdresseHochbauamt.StylePriority.UseTextAlignment = false;
            this.lblAdresseHochbauamt.Text = "Musterweg 1 12345 Musterstadt";
            this.lblAdresseHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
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
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPictureBox1,
            this.xrLabel8,
            this.xrLabel7});
            this.PageHeader.Dpi = 254F;
            this.PageHeader.HeightF = 155F;
            this.PageHeader.Name = "PageHeader";
            this.PageHeader.PrintOn = DevExpress.XtraReports.UI.PrintOnPages.NotWithReportHeader;
            // 
            // xrPictureBox1
            // 
            this.xrPictureBox1.Dpi = 254F;
            this.xrPictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("xrPictureBox1.Image")));
            this.xrPictureBox1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrPictureBox1.Name = "xrPictureBox1";
            this.xrPictureBox1.SizeF = new System.Drawing.SizeF(120F, 120F);
            this.xrPictureBox1.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // xrLabel8
            // 
            this.xrLabel8.CanGrow = false;
            this.xrLabel8.Dpi = 254F;
            this.xrLabel8.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this.xrLabel8.LocationFloat = new DevExpress.Utils.PointFloat(159.9999F, 0F);
            this.xrLabel8.Name = "xrLabel8";
            this.xrLabel8.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel8.SizeF = new System.Drawing.SizeF(800F, 120F);
            this.xrLabel8.StylePriority.UseFont = false;
            this.xrLabel8.StylePriority.UseTextAlignment = false;
            this.xrLabel8.Text = "LANDESBAUBEHÖRDE MUSTERSTADT";
            this.xrLabel8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel7
            // 
            this.xrLabel7.CanGrow = false;
            this.xrLabel7.Dpi = 254F;
            this.xrLabel7.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(1088F, 0F);
            this.xrLabel7.Name = "xrLabel7";
            this.xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel7.SizeF = new System.Drawing.SizeF(639F, 120F);
            this.xrLabel7.StylePriority.UseFont = false;
            this.xrLabel7.StylePriority.UseTextAlignment = false;
            this.xrLabel7.Text = "Musterweg 1 12345 Musterstadt";
            this.xrLabel7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblHeaderLiegenschaftDaten
            // 
            this.lblHeaderLiegenschaftDaten.Dpi = 254F;
            this.lblHeaderLiegenschaftDaten.LocationFloat = new DevExpress.Utils.PointFloat(230.0002F, 225.0002F);
            this.lblHeaderLiegenschaftDaten.Name = "lblHeaderLiegenschaftDaten";
            this.lblHeaderLiegenschaftDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderLiegenschaftDaten.SizeF = new System.Drawing.SizeF(1450F, 50F);
            this.lblHeaderLiegenschaftDaten.Text = "Ehem. US-Liegenschaft {0}{1}";
            // 
            // lblHeaderWEDaten
            // 
            this.lblHeaderWEDaten.Dpi = 254F;
            this.lblHeaderWEDaten.LocationFloat = new DevExpress.Utils.PointFloat(230.0002F, 275.0001F);
            this.lblHeaderWEDaten.Name = "lblHeaderWEDaten";
            this.lblHeaderWEDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderWEDaten.SizeF = new System.Drawing.SizeF(1450F, 50F);
            // 
            // lblHeaderBetreffDaten
            // 
            this.lblHeaderBetreffDaten.Dpi = 254F;
            this.lblHeaderBetreffDaten.LocationFloat = new DevExpress.Utils.PointFloat(230.0002F, 325.0002F);
            this.lblHeaderBetreffDaten.Name = "lblHeaderBetreffDaten";
            this.lblHeaderBetreffDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderBetreffDaten.SizeF = new System.Drawing.SizeF(1450F, 50F);
            this.lblHeaderBetreffDaten.Text = "Erhebung der Grunddaten für eine Untersuchung der o.g. Liegenschaft auf mögliche Kontamination";
            // 
            // lblHeaderBetreffText
            // 
            this.lblHeaderBetreffText.Dpi = 254F;
            this.lblHeaderBetreffText.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777F, 325.0002F);
            this.lblHeaderBetreffText.Name = "lblHeaderBetreffText";
            this.lblHeaderBetreffText.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderBetreffText.SizeF = new System.Drawing.SizeF(230F, 50F);
            this.lblHeaderBetreffText.Text = "Betr:";
            // 
            // lblHeaderBausubstanz
            // 
            this.lblHeaderBausubstanz.Dpi = 254F;
            this.lblHeaderBausubstanz.Font = new DevExpress.Drawing.DXFont("Arial", 11F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblHeaderBausubstanz.LocationFloat = new DevExpress.Utils.PointFloat(0F, 150F);
            this.lblHeaderBausubstanz.Name = "lblHeaderBausubstanz";
            this.lblHeaderBausubstanz.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderBausubstanz.SizeF = new System.Drawing.SizeF(1500F, 75F);
            this.lblHeaderBausubstanz.StylePriority.UseFont = false;
            this.lblHeaderBausubstanz.Text = "Bausubstanz - Erfassung und Erstbewertung (Phase 1) - Sondergebäude";
            // 
            // lblHeaderLiegenschaftText
            // 
            this.lblHeaderLiegenschaftText.Dpi = 254F;
            this.lblHeaderLiegenschaftText.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777F, 225F);
            this.lblHeaderLiegenschaftText.Name = "lblHeaderLiegenschaftText";
            this.lblHeaderLiegenschaftText.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderLiegenschaftText.SizeF = new System.Drawing.SizeF(230F, 50F);
            this.lblHeaderLiegenschaftText.Text = "Liegenschaft:";
            // 
            // lblHeaderWEText
            // 
            this.lblHeaderWEText.Dpi = 254F;
            this.lblHeaderWEText.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777F, 275F);
            this.lblHeaderWEText.Name = "lblHeaderWEText";
            this.lblHeaderWEText.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderWEText.SizeF = new System.Drawing.SizeF(230F, 50F);
            this.lblHeaderWEText.Text = "WE:";
            // 
            // lblHochbauamt
            // 
            this.lblHochbauamt.CanGrow = false;
            this.lblHochbauamt.Dpi = 254F;
            this.lblHochbauamt.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this.lblHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(160.0002F, 0F);
            this.lblHochbauamt.Name = "lblHochbauamt";
            this.lblHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHochbauamt.SizeF = new System.Drawing.SizeF(800F, 120F);
            this.lblHochbauamt.StylePriority.UseFont = false;
            this.lblHochbauamt.StylePriority.UseTextAlignment = false;
            this.lblHochbauamt.Text = "LANDESBAUBEHÖRDE MUSTERSTADT";
            this.lblHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 254F;
            this.TopMargin.HeightF = 99F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.pbLandeswappen,
            this.lblHochbauamt,
            this.lblAdresseHochbauamt,
            this.lblHeaderWEText,
            this.lblHeaderLiegenschaftText,
            this.lblHeaderBausubstanz,
            this.lblHeaderBetreffText,
            this.lblHeaderBetreffDaten,
            this.lblHeaderWEDaten,
            this.lblHeaderLiegenschaftDaten});
            this.ReportHeader.Dpi = 254F;
            this.ReportHeader.HeightF = 410F;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // ReportAnlage3_KostenschaetzungSondergebaeude
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.PageFooter,
            this.PageHeader,
            this.ReportHeader});
            this.Dpi = 254F;
            this.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.Margins = new DevExpress.Drawing.DXMargins(246F, 122F, 99F, 127F);
            this.PageHeight = 2970;
            this.PageWidth = 2100;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.SnapGridSize = 31.75F;
            this.Version = "12.2";
            ((System.ComponentModel.ISupportInitialize)(this.tblGebaeudetyp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
    }
}
