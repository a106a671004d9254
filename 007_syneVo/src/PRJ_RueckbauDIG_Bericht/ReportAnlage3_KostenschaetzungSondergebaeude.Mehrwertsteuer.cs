/*
 * Supplies the report class with one fixed VAT rate shared by all instances.
 */
using DevExpress.XtraReports.UI;

namespace PRJ_RueckbauDIG_Bericht
{
    public partial class ReportAnlage3_KostenschaetzungSondergebaeude : XtraReport, IReportAnlage3_Kostenschaetzung
    {
        /// <summary>
        /// Stored as a fraction, so multiplying a net amount by it yields the tax.
        /// </summary>
        private static readonly decimal _mwstSatz = 0.19m; // 19 %
    }
}
