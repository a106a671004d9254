/*
 * Builds a printable report with one plan image per file path. The constructor takes the
 * dictionary keys, keeps only paths that exist on disk, wraps each in a Plan row and binds the
 * picture box to that list. Detail_BeforePrint then loads each row's file into the picture box and
 * sizes the box and the detail band by the image's orientation. While pages print, the footer
 * handler copies the page count into Seitenanzahl, so it reads 0 until the report has been
 * rendered.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;

namespace PRJ_RueckbauDIG_Bericht
{
    public class ReportAnlage1_Plaene : XtraReport
    {
        #region Properties

        /// <summary>
        /// Write-only: the value goes straight into the lower-left footer label.
        /// </summary>
        public string FusszeileLiegenschaft { set { lblFusszeileLu.Text = value; } }
        public int Seitenanzahl { get; private set; }

        #endregion Properties

        #region Constructors

        public ReportAnlage1_Plaene(Dictionary<string, string> plaene)
        {
            InitializeComponent();
            // Only the keys are used and the values are ignored. An empty dictionary leaves
            // DataSource and the binding unset.
            if (plaene.Count > 0)
            {
                DataSource = ErzeugePlaene(plaene.Keys.ToList());
                SetzeDataBindings();
            }
        }

        #endregion Constructors

        #region Methods

        private void SetzeDataBindings()
        {
            pbPlan.DataBindings.Add("ImageUrl", DataSource, "DateiName");
        }

        private List<Plan> ErzeugePlaene(List<string> source)
        {
            List<Plan> liste = new List<Plan>(source.Count);
            // Paths with no file on disk are dropped without notice, so the report can have fewer
            // rows than the dictionary has keys.
            source.Where(s => File.Exists(s)).ToList().ForEach(s => liste.Add(new Plan(s)));
            return liste;
        }

        #endregion Methods

        #region EventHandler

        private void Detail_BeforePrint(object sender, CancelEventArgs e)
        {
            var dateiName = GetCurrentColumnValue<string>("DateiName");
            if (string.IsNullOrEmpty(dateiName))
            {
                return;
            }
            // The image is copied before pictureSrc is disposed, so the file is released while the
            // printed copy stays usable.
            using (var pictureSrc = new Bitmap(dateiName))
            {
                if (!(FindControl("pbPlan", true) is XRPictureBox dst))
                {
                    return;
                }
                dst.Image = new Bitmap(pictureSrc);
                // A height-to-width ratio of 1 or less (landscape or square) gets the short box.
                // For example, 3000x2000 px gives 0.67 and a height of 1225, while 2000x3000 gives
                // 1.5 and a height of 2450, in tenths of a millimetre.
                if (((float)pictureSrc.Size.Height / (float)pictureSrc.Size.Width) <= 1)
                {
                    dst.SizeF = new SizeF(1720, 1225);
                }
                else
                {
                    dst.SizeF = new SizeF(1720, 2450);
                }
                dst.Sizing = ImageSizeMode.ZoomImage;
                // The band follows the box height so the tall variant is not clipped.
                Detail.HeightF = dst.HeightF;
            }
        }

        private void xrPageInfoFusszeile_PrintOnPage(object sender, PrintOnPageEventArgs e)
        {
            // Runs on every page, and each call stores the total page count.
            Seitenanzahl = e.PageCount;
        }

        #endregion EventHandler

        #region Designer generated code

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRLabel lblAdresseHochbauamt;
        private DevExpress.XtraReports.UI.XRLabel lblHochbauamt;
        private DevExpress.XtraReports.UI.XRPictureBox pbLandeswappen;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRPictureBox pbPlan;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileLo;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileLu;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileRo;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfoFusszeile;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportAnlage1_Plaene));
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.lblAdresseHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            this.lblHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            this.pbLandeswappen = new DevExpress.XtraReports.UI.XRPictureBox();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.pbPlan = new DevExpress.XtraReports.UI.XRPictureBox();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.lblFusszeileLo = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFusszeileLu = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            this.lblFusszeileRo = new DevExpress.XtraReports.UI.XRLabel();
            this.xrPageInfoFusszeile = new DevExpress.XtraReports.UI.XRPageInfo();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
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
            // lblAdresseHochbauamt
            // 
            this.lblAdresseHochbauamt.CanGrow = false;
            this.lblAdresseHochbauamt.Dpi = 254F;
            this.lblAdresseHochbauamt.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.lblAdresseHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(1080F, 0F);
            this.lblAdresseHochbauamt.Name = "lblAdresseHochbauamt";
            this.lblAdresseHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAdresseHochbauamt.SizeF = new System.Drawing.SizeF(640F, 120F);
            this.lblAdresseHochbauamt.StylePriority.UseFont = false;
            this.lblAdresseHochbauamt.StylePriority.UseTextAlignment = false;
            this.lblAdresseHochbauamt.Text = "Musterweg 1 12345 Beispielstadt";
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
            this.lblHochbauamt.Text = "MUSTERBEHÖRDE BEISPIELSTADT";
            this.lblHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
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
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 254F;
            this.BottomMargin.HeightF = 127F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.pbPlan});
            this.Detail.Dpi = 254F;
            this.Detail.HeightF = 1229F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.Detail.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.Detail_BeforePrint);
            // 
            // pbPlan
            // 
            this.pbPlan.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.pbPlan.Dpi = 254F;
            this.pbPlan.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777F, 0F);
            this.pbPlan.Name = "pbPlan";
            this.pbPlan.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            this.pbPlan.SizeF = new System.Drawing.SizeF(1720F, 1220F);
            this.pbPlan.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            this.pbPlan.StylePriority.UseBorders = false;
            this.pbPlan.StylePriority.UsePadding = false;
            // 
            // PageFooter
            // 
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblFusszeileLo,
            this.lblFusszeileLu,
            this.xrLine1,
            this.lblFusszeileRo,
            this.xrPageInfoFusszeile});
            this.PageFooter.Dpi = 254F;
            this.PageFooter.HeightF = 125F;
            this.PageFooter.Name = "PageFooter";
            this.PageFooter.StylePriority.UseTextAlignment = false;
            this.PageFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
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
            // xrLine1
            // 
            this.xrLine1.Dpi = 254F;
            this.xrLine1.LineWidth = 3F;
            this.xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.144409E-05F);
            this.xrLine1.Name = "xrLine1";
            this.xrLine1.SizeF = new System.Drawing.SizeF(1728F, 10F);
            // 
            // lblFusszeileRo
            // 
            this.lblFusszeileRo.Dpi = 254F;
            this.lblFusszeileRo.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblFusszeileRo.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 30.00011F);
            this.lblFusszeileRo.Multiline = true;
            this.lblFusszeileRo.Name = "lblFusszeileRo";
            this.lblFusszeileRo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFusszeileRo.SizeF = new System.Drawing.SizeF(300.0001F, 40F);
            this.lblFusszeileRo.StylePriority.UseFont = false;
            this.lblFusszeileRo.Text = "Anlage A1";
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
            this.xrPageInfoFusszeile.PrintOnPage += new DevExpress.XtraReports.UI.PrintOnPageEventHandler(this.xrPageInfoFusszeile_PrintOnPage);
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 254F;
            this.TopMargin.HeightF = 99F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // ReportAnlage1_Plaene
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

        #endregion Designer generated code

        #region Nested Types

        /// <summary>
        /// DateiName is the column name used by both the binding and GetCurrentColumnValue, so
        /// renaming it breaks both.
        /// </summary>
        private class Plan
        {
            #region Properties

            public string DateiName { get; set; }

            #endregion Properties

            #region Constructors

            public Plan(string plan)
            {
                DateiName = plan;
            }

            #endregion Constructors
        }

        #endregion Nested Types
    }
}
