/*
 * Adds a fixed 0.19 decimal rate, shared by all instances, to the standard cost-estimate report.
 */
namespace PRJ_RueckbauDIG_Bericht
{
    public partial class ReportAnlage3_KostenschaetzungStandard : DevExpress.XtraReports.UI.XtraReport, IReportAnlage3_Kostenschaetzung
    {
        private static readonly decimal _mwstSatz = 0.19M;
    }
}
