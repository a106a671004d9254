using DevExpress.XtraReports.UI;

namespace ruevBericht
{
    /// <summary>
    /// Rückseite des Deckblatts: eine leere A4-Seite, damit die Anlagen im beidseitigen Druck auf einer
    /// Vorderseite beginnen.
    /// </summary>
    public class RUEV_Deckblatt_Rueckseite : DevExpress.XtraReports.UI.XtraReport
    {
        private DetailBand Detail;

        public RUEV_Deckblatt_Rueckseite()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Detail = new DetailBand();
            Detail.Dpi = 254F;
            Detail.HeightF = 100F;
            Detail.Name = "Detail";

            Bands.AddRange(new Band[] { Detail });
            Dpi = 254F;
            Margins = new System.Drawing.Printing.Margins(249, 99, 71, 99);
            PageHeight = 2969;
            PageWidth = 2101;
            PaperKind = System.Drawing.Printing.PaperKind.A4;
            ReportUnit = ReportUnit.TenthsOfAMillimeter;
        }
    }
}
