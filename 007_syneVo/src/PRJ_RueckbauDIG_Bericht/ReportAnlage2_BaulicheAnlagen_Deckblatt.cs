/*
 * Builds the A2 cover page; write-only setters then fill the footer text, building number and page
 * count.
 */
using System;

namespace PRJ_RueckbauDIG_Bericht
{
    public partial class ReportAnlage2_BaulicheAnlagen_Deckblatt : DevExpress.XtraReports.UI.XtraReport
    {
        public string FusszeileLiegenschaft
        {
            set
            {
                lblFusszeileLu.Text = value;
            }
        }

        public string GebaeudeNummer
        {
            set
            {
                // Fills the designer text's {0} placeholder, so only the first assignment changes
                // the label.
                lblGebaeude.Text = string.Format(lblGebaeude.Text, value);
            }
        }

        public ReportAnlage2_BaulicheAnlagen_Deckblatt()
        {
            InitializeComponent();
        }

        public int Seitenanzahl
        {
            // Value 12 makes Format "Seitenanzahl: 12", fixed text with no placeholder.
            set { piSeitenanzahl.Format = String.Format("Seitenanzahl: {0}", value); }
        }
    }
}
