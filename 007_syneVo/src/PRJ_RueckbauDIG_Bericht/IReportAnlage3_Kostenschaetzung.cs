/*
 * Set-only contract through which a cost-estimate report receives its volumes, unit costs,
 * disposal amounts, percentages and building type, so one filling routine can serve any
 * implementing report without reading values back. Setters may do more than fill a label: in
 * ReportAnlage3_KostenschaetzungStandard every cost setter adds its value to running totals, so
 * each property should be assigned exactly once.
 */
namespace PRJ_RueckbauDIG_Bericht
{
    /// <summary>
    /// Werte der Kostenschätzung (Anlage 3), die ReportHelfer für Standard- und Sondergebäude gleich setzt
    /// </summary>
    public interface IReportAnlage3_Kostenschaetzung
    {
        decimal GesamtVolumenBisGok { set; }
        decimal GesamtVolumenUnterGok { set; }
        decimal EinheitskostenBisGok { set; }
        decimal EinheitskostenUnterGok { set; }
        decimal KostenBisGok { set; }
        decimal KostenUnterGok { set; }

        string Gebaeudetyp { set; }

        decimal BauabfallEntsorgungBeton { set; }
        decimal BauabfallEntsorgungZiegel { set; }
        decimal BauabfallEntsorgungHolz { set; }
        decimal BauabfallEntsorgungMetalle { set; }
        decimal EinheitspreisEntsorgungBeton { set; }
        decimal EinheitspreisEntsorgungZiegel { set; }
        decimal EinheitspreisEntsorgungHolz { set; }
        decimal EinheitspreisEntsorgungMetalle { set; }
        decimal KostenEntsorgungBeton { set; }
        decimal KostenEntsorgungZiegel { set; }
        decimal KostenEntsorgungHolz { set; }
        decimal KostenEntsorgungMetalle { set; }
        decimal KostenEntsorgungProblemstoffe { set; }
        string BemerkungEntsorgungProblemstoffe { set; }

        /// <summary>
        /// ReportAnlage3_KostenschaetzungStandard multiplies these two values directly with its net
        /// total, so 0.05 yields five percent of it.
        /// </summary>
        decimal SonstigeKostenBaustelleneinrichtungProzentsatz { set; }
        decimal SonstigeKostenIngenieurleistungenProzentsatz { set; }
        decimal Sonderkosten { set; }
        decimal RueckbauOberirdischeAnlagen { set; }
        decimal RueckbauUnterirdischeAnlagen { set; }
    }
}
