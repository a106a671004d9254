/*
 * Lays out a one-page A4 inspection finding report with DevExpress, measured in tenths of a
 * millimetre. The page header shows the equipment line, three location labels and an inspection
 * line, with the print date at the right. The detail band holds one bordered, multiline text
 * block, and the footer prints "Seite {0} von {1}". The parameterised constructor first builds the
 * layout, then writes its arguments into the labels.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace ruevBericht
{
    public class RUEV_Befund : DevExpress.XtraReports.UI.XtraReport
    {
        private IContainer components;

        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageHeaderBand PageHeader;
        private XRLabel lblDetails;
        private PageFooterBand PageFooter;
        private XRPageInfo xrPageInfo1;
        private XRPageInfo xrPageInfo2;
        private XRLabel lblBezeichnerLiegenschaft;
        private XRLabel lblAnlagenNr;
        private XRLabel lblInspektion;
        private XRLabel lblBezeichnerGebaeude;
        private XRLabel lblBezeichnerGebaeudeteil;

        public RUEV_Befund()
        {
            InitializeComponent();
        }

        /// <param name="lageBezeichner"><para>[0] Ort</para><para>[1] Liegenschaft</para><para>[2] Gebäude</para><para>[3] Gebäudeteil</para></param>
        public RUEV_Befund(string[] lageBezeichner, string inspektionsDatum, string inspektionsArt, string art, string inhalt)
        {
            // The labels are created in InitializeComponent, so the assignments below must come
            // after it or they would hit null fields.
            InitializeComponent();
            lblAnlagenNr.Text = art;
            // Index 0 is never printed, and a missing entry prints "-". For example, a two-element
            // array fills Liegenschaft, while Gebäude and Gebäudeteil show "-".
            lblBezeichnerLiegenschaft.Text = lageBezeichner.Length > 1 ? lageBezeichner[1] : "-";
            lblBezeichnerGebaeude.Text = lageBezeichner.Length > 2 ? lageBezeichner[2] : "-";
            lblBezeichnerGebaeudeteil.Text = lageBezeichner.Length > 3 ? lageBezeichner[3] : "-";
            // Joins the two values with a spaced dash, so "A" and "B" give "A - B".
            lblInspektion.Text = String.Format("{0} - {1}", inspektionsDatum, inspektionsArt);
            lblDetails.Text = inhalt;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, but the base report is
            // always disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Detail = new DetailBand();
            lblDetails = new XRLabel();
            TopMargin = new TopMarginBand();
            BottomMargin = new BottomMarginBand();
            PageHeader = new PageHeaderBand();
            lblBezeichnerGebaeudeteil = new XRLabel();
            lblBezeichnerLiegenschaft = new XRLabel();
            lblAnlagenNr = new XRLabel();
            lblInspektion = new XRLabel();
            lblBezeichnerGebaeude = new XRLabel();
            xrPageInfo2 = new XRPageInfo();
            PageFooter = new PageFooterBand();
            xrPageInfo1 = new XRPageInfo();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new XRControl[] { lblDetails });
            Detail.Dpi = 254F;
            Detail.HeightF = 254F;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblDetails
            // 
            lblDetails.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblDetails.CanShrink = true;
            lblDetails.Dpi = 254F;
            lblDetails.Font = new Font("Arial", 8.25F);
            lblDetails.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            lblDetails.Multiline = true;
            lblDetails.Name = "lblDetails";
            lblDetails.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblDetails.ProcessNullValues = DevExpress.XtraReports.UI.ValueSuppressType.SuppressAndShrink;
            lblDetails.SizeF = new SizeF(1750F, 250F);
            lblDetails.StylePriority.UseBorders = false;
            lblDetails.StylePriority.UseFont = false;
            lblDetails.StylePriority.UsePadding = false;
            // 
            // TopMargin
            // 
            TopMargin.Dpi = 254F;
            TopMargin.HeightF = 71F;
            TopMargin.Name = "TopMargin";
            TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            BottomMargin.Dpi = 254F;
            BottomMargin.HeightF = 99F;
            BottomMargin.Name = "BottomMargin";
            BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // PageHeader
            // 
            PageHeader.Controls.AddRange(new XRControl[] { lblBezeichnerGebaeudeteil, lblBezeichnerLiegenschaft, lblAnlagenNr, lblInspektion, lblBezeichnerGebaeude, xrPageInfo2 });
            PageHeader.Dpi = 254F;
            PageHeader.HeightF = 300F;
            PageHeader.Name = "PageHeader";
            // 
            // lblBezeichnerGebaeudeteil
            // 
            lblBezeichnerGebaeudeteil.Dpi = 254F;
            lblBezeichnerGebaeudeteil.Font = new Font("Arial", 8.25F);
            lblBezeichnerGebaeudeteil.LocationFloat = new DevExpress.Utils.PointFloat(0F, 150.2709F);
            lblBezeichnerGebaeudeteil.Name = "lblBezeichnerGebaeudeteil";
            lblBezeichnerGebaeudeteil.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblBezeichnerGebaeudeteil.SizeF = new SizeF(1202.312F, 50F);
            lblBezeichnerGebaeudeteil.StylePriority.UseFont = false;
            lblBezeichnerGebaeudeteil.StylePriority.UseTextAlignment = false;
            lblBezeichnerGebaeudeteil.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // lblBezeichnerLiegenschaft
            // 
            lblBezeichnerLiegenschaft.Dpi = 254F;
            lblBezeichnerLiegenschaft.Font = new Font("Arial", 8.25F);
            lblBezeichnerLiegenschaft.LocationFloat = new DevExpress.Utils.PointFloat(0F, 50.27083F);
            lblBezeichnerLiegenschaft.Name = "lblBezeichnerLiegenschaft";
            lblBezeichnerLiegenschaft.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblBezeichnerLiegenschaft.SizeF = new SizeF(1202.312F, 50F);
            lblBezeichnerLiegenschaft.StylePriority.UseFont = false;
            lblBezeichnerLiegenschaft.StylePriority.UseTextAlignment = false;
            lblBezeichnerLiegenschaft.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // lblAnlagenNr
            // 
            lblAnlagenNr.CanGrow = false;
            lblAnlagenNr.Dpi = 254F;
            lblAnlagenNr.Font = new Font("Arial", 9.75F);
            lblAnlagenNr.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            lblAnlagenNr.Multiline = true;
            lblAnlagenNr.Name = "lblAnlagenNr";
            lblAnlagenNr.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblAnlagenNr.SizeF = new SizeF(1202.312F, 50F);
            lblAnlagenNr.StylePriority.UseFont = false;
            // 
            // lblInspektion
            // 
            lblInspektion.Dpi = 254F;
            lblInspektion.Font = new Font("Arial", 8.25F);
            lblInspektion.LocationFloat = new DevExpress.Utils.PointFloat(0F, 200.2709F);
            lblInspektion.Name = "lblInspektion";
            lblInspektion.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblInspektion.SizeF = new SizeF(1202.312F, 50F);
            lblInspektion.StylePriority.UseFont = false;
            lblInspektion.StylePriority.UseTextAlignment = false;
            lblInspektion.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // lblBezeichnerGebaeude
            // 
            lblBezeichnerGebaeude.Dpi = 254F;
            lblBezeichnerGebaeude.Font = new Font("Arial", 8.25F);
            lblBezeichnerGebaeude.LocationFloat = new DevExpress.Utils.PointFloat(0F, 100.2709F);
            lblBezeichnerGebaeude.Name = "lblBezeichnerGebaeude";
            lblBezeichnerGebaeude.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblBezeichnerGebaeude.SizeF = new SizeF(1202.312F, 50F);
            lblBezeichnerGebaeude.StylePriority.UseFont = false;
            lblBezeichnerGebaeude.StylePriority.UseTextAlignment = false;
            lblBezeichnerGebaeude.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrPageInfo2
            // 
            xrPageInfo2.Dpi = 254F;
            xrPageInfo2.Font = new Font("Arial", 8F);
            xrPageInfo2.ForeColor = Color.DimGray;
            xrPageInfo2.Format = "{0:d. MMMM yyyy   HH:mm}";
            xrPageInfo2.LocationFloat = new DevExpress.Utils.PointFloat(1202.312F, 0F);
            xrPageInfo2.Name = "xrPageInfo2";
            xrPageInfo2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrPageInfo2.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            xrPageInfo2.SizeF = new SizeF(547.6875F, 50.27083F);
            xrPageInfo2.StylePriority.UseFont = false;
            xrPageInfo2.StylePriority.UseForeColor = false;
            xrPageInfo2.StylePriority.UseTextAlignment = false;
            xrPageInfo2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // PageFooter
            // 
            PageFooter.Controls.AddRange(new XRControl[] { xrPageInfo1 });
            PageFooter.Dpi = 254F;
            PageFooter.HeightF = 75F;
            PageFooter.Name = "PageFooter";
            // 
            // xrPageInfo1
            // 
            xrPageInfo1.Dpi = 254F;
            xrPageInfo1.Font = new Font("Arial", 8.25F);
            xrPageInfo1.Format = "Seite {0} von {1}";
            xrPageInfo1.LocationFloat = new DevExpress.Utils.PointFloat(675F, 0F);
            xrPageInfo1.Name = "xrPageInfo1";
            xrPageInfo1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrPageInfo1.SizeF = new SizeF(250F, 50F);
            xrPageInfo1.StylePriority.UseFont = false;
            xrPageInfo1.StylePriority.UseTextAlignment = false;
            xrPageInfo1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // RUEV_Befund
            // 
            Bands.AddRange(new Band[] { Detail, TopMargin, BottomMargin, PageHeader, PageFooter });
            Dpi = 254F;
            Margins = new System.Drawing.Printing.Margins(249, 99, 71, 99);
            PageHeight = 2969;
            PageWidth = 2101;
            PaperKind = System.Drawing.Printing.PaperKind.A4;
            ReportUnit = ReportUnit.TenthsOfAMillimeter;
            SnapGridSize = 31.75F;
            Version = "10.1";
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }
        #endregion
    }
}
