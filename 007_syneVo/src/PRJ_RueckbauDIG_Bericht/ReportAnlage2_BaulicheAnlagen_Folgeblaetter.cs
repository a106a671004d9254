/*
 * A DevExpress report that prints one detail section per row of the DataTable passed to its
 * constructor, with each cell whose name ends in "Daten" bound to one column of that table. The
 * constructor first builds the controls, then sets the table as data source, adds the column
 * bindings and hooks one shared EvaluateBinding handler onto the "Daten" labels and cells. At
 * print time that handler turns semicolon-separated column values into one entry per line. A
 * page-print handler records the total page count in Seitenanzahl, and FusszeileLiegenschaft
 * writes straight into a footer label.
 */
namespace PRJ_RueckbauDIG_Bericht
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Text.RegularExpressions;
    using DevExpress.XtraReports.UI;

    public partial class ReportAnlage2_BaulicheAnlagen_Folgeblaetter : XtraReport
    {
        /// <summary>
        /// The same table is both the report's DataSource and the source of every cell binding, so
        /// each detail pass shows the column values of the row currently being printed.
        /// </summary>
        private readonly DataTable _dataTable;
        /// <summary>
        /// Container for designer-created components; it stays null when there are none, which
        /// Dispose checks for.
        /// </summary>
        private IContainer components;
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageFooterBand PageFooter;
        private XRLabel lblKonstruktionText;
        private XRLabel lblInnenausbauText;
        private XRPanel pnlInnenausbau;
        private XRPanel pnlKonstruktion;
        private XRPanel pnlGebaeudetechnischeAusstattung;
        private XRLabel lblGebaeudetechnischeAusstattungText;
        private XRLabel lblAnalytikDatenText;
        private XRLabel lblProbeBauteilOrtDatenText;
        private XRLabel lblAnalytikText;
        private XRLabel lblProbeBauteilOrtText;
        private XRLabel lblEmpfehlungenTechnischeUntersuchungText;
        private XRLabel lblQuellePlaeneDatenText;
        private XRLabel lblQuellePlaeneText;
        private XRTable tblBaustoffimmanenteSchadstoffe;
        private XRTableRow trBaustoffimmanenteSchadstoffe;
        private XRTableCell tcBaustoffimmanenteSchadstoffeText;
        private XRTableCell tcBaustoffimmanenteSchadstoffeDaten;
        private XRTable tblBrandschutztechnischeAnlagen;
        private XRTableRow trBrandschutztechnischeAnlagen;
        private XRTableCell tcBrandschutztechnischeAnlagenText;
        private XRTableCell tcBrandschutztechnischeAnlagenDaten;
        private XRTable tblBauzustand;
        private XRTableRow trBauzustand;
        private XRTableCell tcBauzustandText;
        private XRTableCell tcBauzustandDaten;
        private XRTable tblNutzung;
        private XRTableRow trNutzung;
        private XRTableCell tcNutzungText;
        private XRTableCell tcNutzungDaten;
        private XRTable tblEhemaligeNutzungen;
        private XRTableRow trEhemaligeNutzungen;
        private XRTableCell tcEhemaligeNutzungenText;
        private XRTableCell tcEhemaligeNutzungenDaten;
        private XRTable tblNutzungsbedingteVerunreinigungen;
        private XRTableRow trNutzungsbedingteVerunreinigungen;
        private XRTableCell tcNutzungsbedingteVerunreinigungenText;
        private XRTableCell tcNutzungsbedingteVerunreinigungenDaten;
        private XRTable tblPotenzielleBauteileWiederverwendung;
        private XRTableRow trPotenzielleBauteileWiederverwendung;
        private XRTableCell tcPotenzielleBauteileWiederverwendungText;
        private XRTableCell tcPotenzielleBauteileWiederverwendungDaten;
        private XRTable tblDenkmalschutz;
        private XRTableRow trDenkmalschutz;
        private XRTableCell tcDenkmalschutzText;
        private XRTableCell tcDenkmalschutzDaten;
        private XRTable tblGenehmigungen;
        private XRTableRow trGenehmigungen;
        private XRTableCell tcGenehmigungenText;
        private XRTableCell tcGenehmigungenDaten;
        private XRTable tblBeheizungsart;
        private XRTableRow trBeheizungsart;
        private XRTableCell tcBeheizungsartText;
        private XRTableCell tcBeheizungsartDaten;
        private XRTable tblHeizkoerper;
        private XRTableRow trHeizkoerper;
        private XRTableCell tcHeizkoerperText;
        private XRTableCell tcHeizkoerperDaten;
        private XRTable tblWarmwasserBereiter;
        private XRTableRow trWarmwasserBereiter;
        private XRTableCell tcWarmwasserBereiterText;
        private XRTableCell tcWarmwasserBereiterDaten;
        private XRTable tblKessel;
        private XRTableRow trKessel;
        private XRTableCell tcKesselText;
        private XRTableCell tcKesselDaten;
        private XRTable tblLueftung;
        private XRTableRow trLueftung;
        private XRTableCell tcLueftungText;
        private XRTableCell tcLueftungDaten;
        private XRTable tblSanitaerausstattung;
        private XRTableRow trSanitaerausstattung;
        private XRTableCell tcSanitaerausstattungText;
        private XRTableCell tcSanitaerausstattungDaten;
        private XRTable tblKlimaKuehlgeraete;
        private XRTableRow trKlimaKuehlgeraete;
        private XRTableCell tcKlimaKuehlgeraeteText;
        private XRTableCell tcKlimaKuehlgeraeteDaten;
        private XRTable tblKaelteerzeugung;
        private XRTableRow trKaelteerzeugung;
        private XRTableCell tcKaelteerzeugungText;
        private XRTableCell tcKaelteerzeugungDaten;
        private XRTable tblInnenwaende;
        private XRTableRow trInnenwaende;
        private XRTableCell tcInnenwaendeText;
        private XRTableCell tcInnenwaendeDaten;
        private XRTable tblFussboeden;
        private XRTableRow trFussboeden;
        private XRTableCell tcFussboedenText;
        private XRTableCell tcFussboedenDaten;
        private XRTable tblTueren;
        private XRTableRow trTueren;
        private XRTableCell tcTuerenText;
        private XRTableCell tcTuerenDaten;
        private XRTable tblDeckenInnenausbau;
        private XRTableRow trDeckenInnenausbau;
        private XRTableCell tcDeckenInnenausbauText;
        private XRTableCell tcDeckenInnenausbauDaten;
        private XRTable tblBesonderheiten;
        private XRTableRow trBesonderheiten;
        private XRTableCell tcBesonderheitenText;
        private XRTableCell tcBesonderheitenDaten;
        private XRTable tblGebaeudetyp;
        private XRTableRow trGebaeudetyp;
        private XRTableCell tcGebaeudetypText;
        private XRTableCell tcGebaeudetypDaten;
        private XRTable tblAussenwaendeKeller;
        private XRTableRow trAussenwaendeKeller;
        private XRTableCell tcAussenwaendeKellerText;
        private XRTableCell tcAussenwaendeKellerDaten;
        private XRTable tblFundament;
        private XRTableRow trFundament;
        private XRTableCell tcFundamentText;
        private XRTableCell tcFundamentDaten;
        private XRTable tblAussenwaendeAufgehend;
        private XRTableRow trAussenwaendeAufgehend;
        private XRTableCell tcAussenwaendeAufgehendText;
        private XRTableCell tcAussenwaendeAufgehendDaten;
        private XRTable tblInnenwaendeTragend;
        private XRTableRow trInnenwaendeTragend;
        private XRTableCell tcInnenwaendeTragendText;
        private XRTableCell tcInnenwaendeTragendDaten;
        private XRTable tblDach;
        private XRTableRow trDach;
        private XRTableCell tcDachText;
        private XRTableCell tcDachDaten;
        private XRTable tblDecken;
        private XRTableRow trDecken;
        private XRTableCell tcDeckenText;
        private XRTableCell tcDeckenDaten;
        private XRTable tblFenster;
        private XRTableRow trFenster;
        private XRTableCell tcFensterText;
        private XRTableCell tcFensterDaten;
        private XRTable tblDachdeckung;
        private XRTableRow trDachdeckung;
        private XRTableCell tcDachdeckungText;
        private XRTableCell tcDachdeckungDaten;
        private XRTable tblDaemmung;
        private XRTableRow trDaemmung;
        private XRTableCell tcDaemmungText;
        private XRTableCell tcDaemmungDaten;
        private PageHeaderBand PageHeader;
        private XRLabel lblAdresseHochbauamt;
        private XRLabel lblHochbauamt;
        private XRPictureBox pbLandeswappen;
        private XRLabel lblFusszeileLo;
        private XRLabel lblFusszeileLu;
        private XRLabel lblFusszeileRo;

        /// <summary>
        /// Write-only: the text is kept only in the label, so it must be set before the report is
        /// printed for it to appear.
        /// </summary>
        public string FusszeileLiegenschaft { set => lblFusszeileLu.Text = value; }

        /// <summary>
        /// Stays 0 until the page-info handler has run at least once, so read it only after the
        /// document has been created.
        /// </summary>
        public int Seitenanzahl { get; private set; }

        /// <summary>
        /// The table is expected to hold every column named in SetzeDataBindings.
        /// </summary>
        public ReportAnlage2_BaulicheAnlagen_Folgeblaetter(DataTable dataTable)
        {
            // Must run before SetzeDataBindings and SetzeEventHandler, because both use the
            // control fields.
            InitializeComponent();

            _dataTable = dataTable;
            DataSource = _dataTable;
            SetzeDataBindings();
            SetzeEventHandler();
        }

        /// <summary>
        /// Binds the Text of each "Daten" cell to one column: konst_ columns for construction, iab_
        /// for interior fit-out, tech_ plus brandschutz_einricht for building services, and the
        /// rest for condition, use, contaminants and reuse. The matching "Text" cells get no
        /// binding here.
        /// </summary>
        private void SetzeDataBindings()
        {
            tcGebaeudetypDaten.DataBindings.Add("Text", _dataTable, "konst_gebtyp");
            tcFundamentDaten.DataBindings.Add("Text", _dataTable, "konst_fundament");
            tcAussenwaendeKellerDaten.DataBindings.Add("Text", _dataTable, "konst_awand_keller");
            tcAussenwaendeAufgehendDaten.DataBindings.Add("Text", _dataTable, "konst_awand_aufgehend");
            tcInnenwaendeTragendDaten.DataBindings.Add("Text", _dataTable, "konst_iwand_tragend");
            tcDeckenDaten.DataBindings.Add("Text", _dataTable, "konst_decken");
            tcDachDaten.DataBindings.Add("Text", _dataTable, "konst_dach");
            tcDachdeckungDaten.DataBindings.Add("Text", _dataTable, "konst_dachdeckung");
            tcFensterDaten.DataBindings.Add("Text", _dataTable, "konst_fenster");
            tcDaemmungDaten.DataBindings.Add("Text", _dataTable, "konst_daemmung");

            tcInnenwaendeDaten.DataBindings.Add("Text", _dataTable, "iab_iw_ntragend");
            tcFussboedenDaten.DataBindings.Add("Text", _dataTable, "iab_fussboden");
            tcDeckenInnenausbauDaten.DataBindings.Add("Text", _dataTable, "iab_decken");
            tcTuerenDaten.DataBindings.Add("Text", _dataTable, "iab_tueren");
            tcBesonderheitenDaten.DataBindings.Add("Text", _dataTable, "iab_bem");

            tcBeheizungsartDaten.DataBindings.Add("Text", _dataTable, "tech_heizart");
            tcHeizkoerperDaten.DataBindings.Add("Text", _dataTable, "tech_heizkoerper");
            tcKesselDaten.DataBindings.Add("Text", _dataTable, "tech_kessel");
            tcWarmwasserBereiterDaten.DataBindings.Add("Text", _dataTable, "tech_wwbereiter");
            tcSanitaerausstattungDaten.DataBindings.Add("Text", _dataTable, "tech_sanitaer");
            tcLueftungDaten.DataBindings.Add("Text", _dataTable, "tech_lueftung");
            tcKlimaKuehlgeraeteDaten.DataBindings.Add("Text", _dataTable, "tech_klima");
            tcKaelteerzeugungDaten.DataBindings.Add("Text", _dataTable, "tech_kaelte");
            tcBrandschutztechnischeAnlagenDaten.DataBindings.Add("Text", _dataTable, "brandschutz_einricht");

            tcBauzustandDaten.DataBindings.Add("Text", _dataTable, "bauzustand");
            tcNutzungDaten.DataBindings.Add("Text", _dataTable, "nutzung_aktuell");
            tcEhemaligeNutzungenDaten.DataBindings.Add("Text", _dataTable, "nutzung_ehemals");
            tcBaustoffimmanenteSchadstoffeDaten.DataBindings.Add("Text", _dataTable, "baustoffimmanente_schadstoffe");
            tcNutzungsbedingteVerunreinigungenDaten.DataBindings.Add("Text", _dataTable, "verunreinigung_nutzungsbedingt");
            tcPotenzielleBauteileWiederverwendungDaten.DataBindings.Add("Text", _dataTable, "bauteile_wiederverwendung");
        }

        /// <summary>
        /// Subscribes LabelEvaluateBinding by naming convention instead of by listing fields, so a
        /// new data cell gets the semicolon formatting only if its Name ends in "Daten". It
        /// searches exactly two places: the XRPanels directly inside Detail, and Detail itself.
        /// Within each place it checks labels and the cells of tables. A control nested any deeper,
        /// such as a panel inside a panel or a table inside a cell, is not reached. Each control
        /// has one parent, so no control is subscribed twice.
        /// </summary>
        private void SetzeEventHandler()
        {
            foreach (var panel in Detail.Controls.OfType<XRPanel>())
            {
                foreach (var label in panel.Controls.OfType<XRLabel>())
                {
                    // EndsWith is case-sensitive. lblAnalytikDatenText ends in "Text", so it is
                    // skipped even though its name contains "Daten".
                    if (label.Name.EndsWith("Daten")) label.EvaluateBinding += LabelEvaluateBinding;
                }

                // Panel tables are walked table, then row, then cell, because the binding sits on
                // the cells and not on the table.
                foreach (var table in panel.Controls.OfType<XRTable>())
                {
                    foreach (var row in table.Controls.OfType<XRTableRow>())
                    {
                        foreach (var cell in row.Controls.OfType<XRTableCell>())
                        {
                            if (cell.Name.EndsWith("Daten")) cell.EvaluateBinding += LabelEvaluateBinding;
                        }
                    }
                }
            }

            // Second pass for labels placed directly on the Detail band and not inside a panel.
            foreach (var label in Detail.Controls.OfType<XRLabel>())
            {
                if (label.Name.EndsWith("Daten")) label.EvaluateBinding += LabelEvaluateBinding;
            }

            // Tables placed directly on Detail are walked the same way as the tables inside
            // panels.
            foreach (var table in Detail.Controls.OfType<XRTable>())
            {
                foreach (var row in table.Controls.OfType<XRTableRow>())
                {
                    foreach (var cell in row.Controls.OfType<XRTableCell>())
                    {
                        if (cell.Name.EndsWith("Daten")) cell.EvaluateBinding += LabelEvaluateBinding;
                    }
                }
            }
        }

        /// <summary>
        /// Runs for each bound "Daten" control when its value is evaluated. It rewrites the value
        /// only if the value's text contains a semicolon, so single values print unchanged. A
        /// DBNull value becomes an empty string through ToString, has no semicolon and is also left
        /// unchanged.
        /// </summary>
        private void LabelEvaluateBinding(object sender, BindingEventArgs e)
        {
            if (e.Value.ToString().Contains(";"))
            {
                // Splits on ';' and joins the parts with Environment.NewLine. The multiline regex
                // then runs on every line, where ^\s* removes the leading whitespace and $1 keeps
                // the rest. Example: "Beton; Ziegel" splits into "Beton" and " Ziegel", and prints
                // as "Beton" with "Ziegel" on the next line, without the space.
                e.Value = Regex.Replace(string.Join(Environment.NewLine, e.Value.ToString().Split(';')), @"^\s*(.+)\s*$", "$1", RegexOptions.Multiline);
            }
        }

        /// <summary>
        /// PrintOnPage fires once for each printed page. Each call overwrites Seitenanzahl with
        /// e.PageCount, the total number of pages in the document, so after printing it holds that
        /// total rather than the current page number.
        /// </summary>
        private void xrPageInfoFusszeile_PrintOnPage(object sender, PrintOnPageEventArgs e)
        {
            Seitenanzahl = e.PageCount;
        }

        /// <summary>
        /// Disposes the designer components only on an explicit dispose and only if any exist.
        /// base.Dispose is called in every case so that the report's own resources are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
