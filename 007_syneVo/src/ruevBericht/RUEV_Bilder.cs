/*
 * Builds a DevExpress report that prints one detail band per object in the passed ArrayList. Each
 * object's TitelLage, TitelArt, AufnahmeDatum and BildPfad are bound to the band's labels and
 * picture box. The page header repeats the fixed texts that the constructor sets once. All
 * positions and sizes are in tenths of a millimetre at 254 dpi on an A4 page.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections;
using System.Drawing;

namespace ruevBericht
{
    /// <summary>
    /// Anlage "Bilder": je Foto (Bild) das skalierte Bild mit Lage, Art und Aufnahmedatum, im Kopf Anlage, Lage und
    /// Inspektion wie beim Befund.
    /// </summary>
    public class RUEV_Bilder : DevExpress.XtraReports.UI.XtraReport
    {
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageHeaderBand PageHeader;
        private PageFooterBand PageFooter;
        private XRLabel lblAnlagenNr;
        private XRLabel lblBezeichnerLiegenschaft;
        private XRLabel lblBezeichnerGebaeude;
        private XRLabel lblBezeichnerGebaeudeteil;
        private XRLabel lblInspektion;
        private XRLabel lblTitelLage;
        private XRLabel lblTitelArt;
        private XRLabel lblAufnahmeDatum;
        private XRPictureBox pbBild;
        private XRPageInfo xrPageInfo1;

        /// <param name="lageBezeichner"><para>[0] Ort</para><para>[1] Liegenschaft</para><para>[2] Gebäude</para><para>[3] Gebäudeteil</para></param>
        /// <param name="bilder">Liste der Bild-Objekte, je Bild ein Detailbereich</param>
        public RUEV_Bilder(string[] lageBezeichner, string inspektionsDatum, string inspektionsArt, string art, ArrayList bilder)
        {
            InitializeComponent();
            lblAnlagenNr.Text = art;
            // A missing element prints "-". For example, an array of length 2 shows the property
            // but prints "-" for the building and the building part.
            lblBezeichnerLiegenschaft.Text = lageBezeichner.Length > 1 ? lageBezeichner[1] : "-";
            lblBezeichnerGebaeude.Text = lageBezeichner.Length > 2 ? lageBezeichner[2] : "-";
            lblBezeichnerGebaeudeteil.Text = lageBezeichner.Length > 3 ? lageBezeichner[3] : "-";
            lblInspektion.Text = String.Format("{0} - {1}", inspektionsDatum, inspektionsArt);

            // Bindings with a null source take their values from the report's DataSource, here
            // each object in bilder in turn.
            DataSource = bilder;
            lblTitelLage.DataBindings.Add("Text", null, "TitelLage");
            lblTitelArt.DataBindings.Add("Text", null, "TitelArt");
            // {0:d} writes the date in the current culture's short date format after "Aufnahme: ".
            lblAufnahmeDatum.DataBindings.Add("Text", null, "AufnahmeDatum", "Aufnahme: {0:d}");
            // ImageUrl loads the picture from the path held in BildPfad.
            pbBild.DataBindings.Add("ImageUrl", null, "BildPfad");
        }

        private static XRLabel NeuesLabel(string name, float y, float breite, float schrift)
        {
            XRLabel label = new XRLabel();
            label.Dpi = 254F;
            label.Font = new Font("Arial", schrift);
            // Every label starts at the left edge and is 50 units (5 mm) high. Only y, width and
            // font size vary.
            label.LocationFloat = new DevExpress.Utils.PointFloat(0F, y);
            label.Name = name;
            label.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            label.SizeF = new SizeF(breite, 50F);
            return label;
        }

        /// <summary>
        /// Detail is 1100 high. The three labels fill 0 to 150 and the picture spans 160 to 1060,
        /// so each photo and its texts fit in one band. ZoomImage scales the photo into 1200 by 900
        /// and keeps its proportions.
        /// </summary>
        private void InitializeComponent()
        {
            Detail = new DetailBand();
            TopMargin = new TopMarginBand();
            BottomMargin = new BottomMarginBand();
            PageHeader = new PageHeaderBand();
            PageFooter = new PageFooterBand();
            xrPageInfo1 = new XRPageInfo();
            pbBild = new XRPictureBox();

            lblAnlagenNr = NeuesLabel("lblAnlagenNr", 0F, 1750F, 9.75F);
            lblBezeichnerLiegenschaft = NeuesLabel("lblBezeichnerLiegenschaft", 50F, 1750F, 8.25F);
            lblBezeichnerGebaeude = NeuesLabel("lblBezeichnerGebaeude", 100F, 1750F, 8.25F);
            lblBezeichnerGebaeudeteil = NeuesLabel("lblBezeichnerGebaeudeteil", 150F, 1750F, 8.25F);
            lblInspektion = NeuesLabel("lblInspektion", 200F, 1750F, 8.25F);
            lblTitelLage = NeuesLabel("lblTitelLage", 0F, 1750F, 9F);
            lblTitelArt = NeuesLabel("lblTitelArt", 50F, 1750F, 8.25F);
            lblAufnahmeDatum = NeuesLabel("lblAufnahmeDatum", 100F, 1750F, 8.25F);

            // 
            // pbBild
            // 
            pbBild.Dpi = 254F;
            pbBild.LocationFloat = new DevExpress.Utils.PointFloat(0F, 160F);
            pbBild.Name = "pbBild";
            pbBild.SizeF = new SizeF(1200F, 900F);
            pbBild.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new XRControl[] { lblTitelLage, lblTitelArt, lblAufnahmeDatum, pbBild });
            Detail.Dpi = 254F;
            Detail.HeightF = 1100F;
            Detail.Name = "Detail";
            // 
            // TopMargin, BottomMargin
            // 
            TopMargin.Dpi = 254F;
            TopMargin.HeightF = 71F;
            TopMargin.Name = "TopMargin";
            BottomMargin.Dpi = 254F;
            BottomMargin.HeightF = 99F;
            BottomMargin.Name = "BottomMargin";
            // 
            // PageHeader
            // 
            PageHeader.Controls.AddRange(new XRControl[] { lblAnlagenNr, lblBezeichnerLiegenschaft, lblBezeichnerGebaeude, lblBezeichnerGebaeudeteil, lblInspektion });
            PageHeader.Dpi = 254F;
            PageHeader.HeightF = 300F;
            PageHeader.Name = "PageHeader";
            // 
            // PageFooter
            // 
            xrPageInfo1.Dpi = 254F;
            xrPageInfo1.Font = new Font("Arial", 8.25F);
            xrPageInfo1.Format = "Seite {0} von {1}";
            xrPageInfo1.LocationFloat = new DevExpress.Utils.PointFloat(675F, 0F);
            xrPageInfo1.Name = "xrPageInfo1";
            xrPageInfo1.SizeF = new SizeF(250F, 50F);
            xrPageInfo1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            PageFooter.Controls.AddRange(new XRControl[] { xrPageInfo1 });
            PageFooter.Dpi = 254F;
            PageFooter.HeightF = 75F;
            PageFooter.Name = "PageFooter";
            // 
            // RUEV_Bilder
            // 
            Bands.AddRange(new Band[] { Detail, TopMargin, BottomMargin, PageHeader, PageFooter });
            Dpi = 254F;
            Margins = new System.Drawing.Printing.Margins(249, 99, 71, 99);
            PageHeight = 2969;
            PageWidth = 2101;
            PaperKind = System.Drawing.Printing.PaperKind.A4;
            ReportUnit = ReportUnit.TenthsOfAMillimeter;
        }
    }
}
