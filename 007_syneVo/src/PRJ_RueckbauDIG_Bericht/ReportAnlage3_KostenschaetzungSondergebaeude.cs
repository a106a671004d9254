/*
 * Fills a DevExpress report with a cost estimate for demolishing and disposing of a special
 * building. The caller pushes values in through write-only properties. Each setter formats its
 * value into a label. Cost and volume setters also add the value to private running totals: the
 * rebuild subtotal, the disposal subtotal, the volume sum, and one shared net total whose gross
 * figure is refreshed on every addition. The site-facility and engineering shares are never set
 * directly; BerechneSonstigeKosten derives them once from the net total when the first of the
 * three other-costs labels raises BeforePrint. Because the totals only accumulate and are never
 * reset, calling a cost or volume setter twice counts its value twice.
 */
namespace PRJ_RueckbauDIG_Bericht {
    using System;
    using System.ComponentModel;
    using DevExpress.XtraReports.UI;
    
    
    /// <summary>
    /// DevExpress Dokumentation: https://docs.devexpress.com/XtraReports/636996/detailed-guide-to-devexpress-reporting.
    /// </summary>
    public partial class ReportAnlage3_KostenschaetzungSondergebaeude : DevExpress.XtraReports.UI.XtraReport, IReportAnlage3_Kostenschaetzung {
        
        /// <summary>
        /// Running net sum of every cost setter and, once BerechneSonstigeKosten has run, of the
        /// site-facility and engineering shares too. The net, VAT and gross labels in the total
        /// block all read from it.
        /// </summary>
        private decimal _gesamtKostenNetto;

        /// <summary>
        /// Kept equal to the net total times one plus the VAT rate. SetzeGesamtKosten refreshes it
        /// after each addition, so it is already current when the gross label prints.
        /// </summary>
        private decimal _gesamtKostenBrutto;

        /// <summary>
        /// Sum of the volume above and below GOK. Both volume setters add to it, so the sum label
        /// is complete only after both have run.
        /// </summary>
        private decimal _gesamtVolumenRueckbauEntkerntesGebaeude;

        /// <summary>
        /// Sum of KostenBisGok, KostenUnterGok and SonstigeRueckbaukosten. It is written to
        /// lblKostenRueckbauDaten only at print time.
        /// </summary>
        private decimal _kostenRueckbauEntkerntesGebaeude;

        /// <summary>
        /// Sum of the six disposal cost setters, from Beton to Problemstoffe. It is written to
        /// lblKostenEntsorgungRohbauDaten at print time.
        /// </summary>
        private decimal _kostenEntsorgungEntkerntesGebaeude;

        /// <summary>
        /// Snapshot of the net total that BerechneSonstigeKosten takes just before it adds the
        /// site-facility share. That share is computed from this value.
        /// </summary>
        private decimal _baukosten;

        private decimal _sonstigeKostenBaustelleneinrichtung;

        private decimal _sonstigeKostenIngenieurleistungen;

        /// <summary>
        /// Total shown in the other-costs block: special costs, above- and below-ground removal,
        /// and the two derived shares. SonstigeRueckbaukosten is not part of it.
        /// </summary>
        private decimal _rueckbauSonstigeKostenGesamt;

        /// <summary>
        /// Used as a plain multiplier in BerechneSonstigeKosten, so the value is a fraction: 0.05
        /// on a base of 200,000 gives 10,000.
        /// </summary>
        private decimal _sonstigeKostenBaustelleneinrichtungProzentsatz;

        private decimal _sonstigeKostenIngenieurleistungenProzentsatz;

        /// <summary>
        /// Holds the last value passed to Sonderkosten. The setter reads it right after storing it,
        /// to add it to the other-costs sum.
        /// </summary>
        private decimal _sonderkosten;

        private decimal _rueckbauOberirdischeAnlagen;

        private decimal _rueckbauUnterirdischeAnlagen;
        
        
        private DevExpress.XtraReports.UI.DetailBand Detail;
        
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileLu;
        
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileLo;
        
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        
        /// <summary>
        /// Its PrintOnPage handler copies the document's total page count into Seitenanzahl.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfoFusszeile;
        
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileRo;
        
        private DevExpress.XtraReports.UI.XRLabel lblAdresseHochbauamt;
        
        private DevExpress.XtraReports.UI.XRPictureBox pbLandeswappen;
        
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        
        private DevExpress.XtraReports.UI.XRLabel lblHochbauamt;
        
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        
        /// <summary>
        /// LiegenschaftName and LiegenschaftBereichName both use this label's text as a composite
        /// format string. One fills the name slot and the other the optional area suffix.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblHeaderLiegenschaftDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblHeaderWEDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblHeaderBetreffDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblHeaderBetreffText;
        
        private DevExpress.XtraReports.UI.XRLabel lblHeaderBausubstanz;
        
        private DevExpress.XtraReports.UI.XRLabel lblHeaderLiegenschaftText;
        
        private DevExpress.XtraReports.UI.XRLabel lblHeaderWEText;
        
        private DevExpress.XtraReports.UI.XRLabel lblAnlehnung;
        
        /// <summary>
        /// GebaeudeNummer uses this label's text as a format string, replacing its {0} with the
        /// building number.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblKostenschaetzungGebaeude;
        
        private DevExpress.XtraReports.UI.XRLine xrLine2;
        
        private DevExpress.XtraReports.UI.XRPanel pnlRBEntkernt;
        
        private DevExpress.XtraReports.UI.XRLabel lblKostenRueckbauText;
        
        private DevExpress.XtraReports.UI.XRLabel lblKostenRueckbauDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblSonstigeRBKostenSummeText;
        
        private DevExpress.XtraReports.UI.XRLabel lblSonstigeRBKostenSummeDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblSummeUnten;
        
        private DevExpress.XtraReports.UI.XRLabel lblSummeOben;
        
        private DevExpress.XtraReports.UI.XRLabel lblMultiplikationUnten;
        
        private DevExpress.XtraReports.UI.XRLabel lblMultiplikationOben;
        
        private DevExpress.XtraReports.UI.XRLabel lblKostenBisGOKDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblKostenUnterGOKDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblEinheitskostenBisGOKDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblEinheitskostenUnterGOKDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblGesamtvolumenUnterGOKDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblGesamtvolumenBisGOKDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblKostenHeader;
        
        private DevExpress.XtraReports.UI.XRLabel lblRueckbaukostenEntkerntUnterBOK;
        
        private DevExpress.XtraReports.UI.XRLabel lblRueckbaukostenEntkerntBisBOK;
        
        private DevExpress.XtraReports.UI.XRLabel lblEinheitskostenHeader;
        
        private DevExpress.XtraReports.UI.XRLabel lblGesamtvolumenHeader;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBEntkerntUeberschrift;
        
        private DevExpress.XtraReports.UI.XRLabel lblGOKErlaeuterung;
        
        private DevExpress.XtraReports.UI.XRLabel lblGesamtvolumenSummeDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        
        private DevExpress.XtraReports.UI.XRPanel pnlESKEntkernt;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel46;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungProblemstoffeKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel43;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel41;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel36;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungStahlMetalleBauabfallDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungStahlMetalleEinheitspreisDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungStahlMetalleKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel32;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel31;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel30;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel29;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungHolzKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungHolzEinheitspreisDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungHolzBauabfallDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel25;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel20;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungZiegelBauabfallDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungZiegelEinheitspreisDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungZiegelKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel16;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel15;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel14;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel13;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungBetonKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungBetonEinheitspreisDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungBetonBauabfallDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel9;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        
        private DevExpress.XtraReports.UI.XRLabel lblQuellenAngabe;
        
        private DevExpress.XtraReports.UI.XRTable tblGebaeudetyp;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell4;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell3;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell7;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell8;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell9;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell10;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell11;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell12;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell13;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell14;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
        
        /// <summary>
        /// One of seven marker cells in tblGebaeudetyp. The Gebaeudetyp setter writes an x into the
        /// cell that matches the type code.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell tcAuswahlMassivVor1918;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell16;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell17;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell18;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell19;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell20;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell21;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow8;
        
        private DevExpress.XtraReports.UI.XRTableCell tcAuswahlMassiv1918_1948;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell51;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell52;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell53;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell54;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell55;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell56;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow9;
        
        private DevExpress.XtraReports.UI.XRTableCell tcAuswahlMassivAb1949;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell58;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell59;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell60;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell61;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell62;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell63;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow7;
        
        private DevExpress.XtraReports.UI.XRTableCell tcAuswahlHolzFachwerk;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell44;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell45;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell46;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell47;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell48;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell49;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        
        private DevExpress.XtraReports.UI.XRTableCell tcAuswahlStahlbetonSkelett;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell37;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell38;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell39;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell40;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell41;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell42;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
        
        private DevExpress.XtraReports.UI.XRTableCell tcAuswahlMassivBeton;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell23;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell24;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell25;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell26;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell27;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell28;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
        
        private DevExpress.XtraReports.UI.XRTableCell tcAuswahlStahlFachwerk;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell30;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell31;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell32;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell33;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell34;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell35;
        
        private DevExpress.XtraReports.UI.XRLabel lblBasiswerte;
        
        private DevExpress.XtraReports.UI.XRLabel lblESKEntkerntUeberschrift;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel12;
        
        private DevExpress.XtraReports.UI.XRLabel lblKostenEntsorgungRohbauDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel17;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel11;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungRestabfallKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungRestabfallEinheitspreisDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungRestabfallBauabfallDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        
        private DevExpress.XtraReports.UI.XRPanel pnlRBSonstigeKosten;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBSonstigeKostenIngenieurleistungenKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBSonstigeKostenIngenieurleistungenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel94;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel93;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel92;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel91;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel90;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBSonstigeKostenRBUnterirdischKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBSonstigeKostenRBOberirdischKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel87;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel86;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel85;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel84;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel83;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel47;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel59;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBSonstigeKostenBaustelleneinrichtungDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBSonstigeKostenSonderkostenKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBSonstigeKostenBaustelleneinrichtungKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel71;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBSonstigeKostenKostenSummeDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel82;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel45;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel72;
        
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        
        private DevExpress.XtraReports.UI.XRPictureBox xrPictureBox1;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel8;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        
        private DevExpress.XtraReports.UI.XRPanel pnlRBESKGesamt;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBESKGesamtKostenMwstKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel69;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel60;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBESKGesamtKostenBruttoDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBESKGesamtKostenBruttoKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBESKGesamtKostenNettoDaten;
        
        private DevExpress.XtraReports.UI.XRLabel lblRBESKGesamtKostenNettoKostenDaten;
        
        private DevExpress.XtraReports.UI.XRLabel xrLabel89;
        
        /// <summary>
        /// InitializeComponent runs before anything else. The template setters below read the label
        /// texts it assigns as format strings, so they only work on a fully built report.
        /// </summary>
        public ReportAnlage3_KostenschaetzungSondergebaeude() {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only; the text goes straight into the footer label lblFusszeileLu.
        /// </summary>
        public string FusszeileLiegenschaft {
            set {
                this.lblFusszeileLu.Text = value;
            }
        }

        /// <summary>
        /// Each of the three labels keeps its current text as the format string, so the number
        /// replaces every {0}. Once filled, no placeholder is left, so a second call changes
        /// nothing visible.
        /// </summary>
        public string GebaeudeNummer {
            set {
                this.lblKostenschaetzungGebaeude.Text = string.Format(this.lblKostenschaetzungGebaeude.Text, value);
                this.lblRBESKGesamtKostenNettoDaten.Text = string.Format(this.lblRBESKGesamtKostenNettoDaten.Text, value);
                this.lblRBESKGesamtKostenBruttoDaten.Text = string.Format(this.lblRBESKGesamtKostenBruttoDaten.Text, value);
            }
        }

        /// <summary>
        /// Covers both template shapes and works in either call order. If {1} is still present, the
        /// name fills {0} and the literal "{0}" is written into the {1} slot, so the area setter
        /// can fill it next. With a template of "{0}{1}", a name of "Campus" and an area of "Nord",
        /// the text becomes "Campus{0}" and then "Campus, Nord".
        /// </summary>
        public string LiegenschaftName {
            set {
                // If {1} is gone, the area setter has already run. Only {0} remains for the name.
                if (lblHeaderLiegenschaftDaten.Text.Contains("{1}")) {
                    this.lblHeaderLiegenschaftDaten.Text = string.Format(this.lblHeaderLiegenschaftDaten.Text, value, "{0}");
                } else {
                    this.lblHeaderLiegenschaftDaten.Text = string.Format(this.lblHeaderLiegenschaftDaten.Text, value);
                }
            }
        }

        /// <summary>
        /// Mirror of LiegenschaftName. If {1} is still there, {0} is written back literally so the
        /// name can be inserted later; otherwise the name is already in place and the area fills
        /// the last remaining {0}.
        /// </summary>
        public string LiegenschaftBereichName {
            set {
                if (!lblHeaderLiegenschaftDaten.Text.Contains("{1}")) {
                    // Null or empty areas are passed on unchanged and render as nothing, so no
                    // stray comma appears. Any other value gets a ", " prefix that separates it
                    // from the name.
                    this.lblHeaderLiegenschaftDaten.Text = string.Format(this.lblHeaderLiegenschaftDaten.Text, string.IsNullOrEmpty(value) ? value : ", " + value);
                } else {
                    this.lblHeaderLiegenschaftDaten.Text = string.Format(this.lblHeaderLiegenschaftDaten.Text, "{0}", string.IsNullOrEmpty(value) ? value : ", " + value);
                }
            }
        }

        public string WENummer {
            set {
                this.lblHeaderWEDaten.Text = value;
            }
        }

        /// <summary>
        /// Zero until the page-info control has printed. After that, it is the total page count
        /// reported by PrintOnPage, so it is only meaningful once the document has been created.
        /// </summary>
        public int Seitenanzahl { get; private set; }

        /// <summary>
        /// Raised for each page the page-info control prints on. PageCount is the document total,
        /// so every call stores the same number.
        /// </summary>
        private void xrPageInfoFusszeile_PrintOnPage(object sender, PrintOnPageEventArgs e) {
            Seitenanzahl = e.PageCount;
        }

        /// <summary>
        /// N0 shows the volume with the current culture's thousands separator and no decimals. The
        /// value is also added to the combined volume.
        /// </summary>
        public decimal GesamtVolumenBisGok {
            set {
                this.lblGesamtvolumenBisGOKDaten.Text = value.ToString("N0");
                SetzeGesamtVolumenRueckbauEntkernt(value);
            }
        }

        /// <summary>
        /// Same as GesamtVolumenBisGok. Setting 1,200 above GOK and then 300 below makes the sum
        /// label read 1,500 after this call.
        /// </summary>
        public decimal GesamtVolumenUnterGok {
            set {
                this.lblGesamtvolumenUnterGOKDaten.Text = value.ToString("N0");
                SetzeGesamtVolumenRueckbauEntkernt(value);
            }
        }

        /// <summary>
        /// C2 shows unit costs as currency with two decimals, while every cost amount uses C0. Unit
        /// costs are display-only and feed no total.
        /// </summary>
        public decimal EinheitskostenBisGok {
            set {
                this.lblEinheitskostenBisGOKDaten.Text = value.ToString("C2");
            }
        }

        public decimal EinheitskostenUnterGok {
            set {
                this.lblEinheitskostenUnterGOKDaten.Text = value.ToString("C2");
            }
        }

        /// <summary>
        /// Added to both the rebuild subtotal and the net total. C0 rounds only the display to
        /// whole currency units; the totals keep full decimal precision.
        /// </summary>
        public decimal KostenBisGok {
            set {
                this.lblKostenBisGOKDaten.Text = value.ToString("C0");
                SetzeKostenRueckbauEntkernt(value);
            }
        }

        /// <summary>
        /// Added to the same totals as KostenBisGok, so the rebuild subtotal covers both parts of
        /// the building.
        /// </summary>
        public decimal KostenUnterGok {
            set {
                this.lblKostenUnterGOKDaten.Text = value.ToString("C0");
                SetzeKostenRueckbauEntkernt(value);
            }
        }

        /// <summary>
        /// Goes into the rebuild subtotal and the net total. It does not go into
        /// _rueckbauSonstigeKostenGesamt, which only the Sonderkosten and removal setters and
        /// BerechneSonstigeKosten feed.
        /// </summary>
        public decimal SonstigeRueckbaukosten {
            set {
                this.lblSonstigeRBKostenSummeDaten.Text = value.ToString("C0");
                SetzeKostenRueckbauEntkernt(value);
            }
        }

        /// <summary>
        /// Rewrites the sum label on every call, so it always shows the running sum. Nothing resets
        /// the sum, so repeating a volume setter inflates it.
        /// </summary>
        private void SetzeGesamtVolumenRueckbauEntkernt(decimal wert) {
            _gesamtVolumenRueckbauEntkerntesGebaeude += wert;
            this.lblGesamtvolumenSummeDaten.Text = _gesamtVolumenRueckbauEntkerntesGebaeude.ToString("N0");
        }

        /// <summary>
        /// Every rebuild cost also flows into the net and gross totals through SetzeGesamtKosten.
        /// </summary>
        private void SetzeKostenRueckbauEntkernt(decimal wert) {
            _kostenRueckbauEntkerntesGebaeude += wert;
            SetzeGesamtKosten(wert);
        }

        /// <summary>
        /// Filled at print time instead of in the setters, so the label shows the sum of all three
        /// rebuild costs regardless of the order they were set in.
        /// </summary>
        private void lblKostenRueckbauDaten_BeforePrint(object sender, CancelEventArgs e) {
            this.lblKostenRueckbauDaten.Text = _kostenRueckbauEntkerntesGebaeude.ToString("C0");
        }

        /// <summary>
        /// Compares the code exactly as a string. Any code other than "10" through "70" in steps of
        /// ten marks nothing. Earlier marks are never cleared, so a second call with a different
        /// code leaves two cells marked.
        /// </summary>
        public string Gebaeudetyp {
            set {
                switch (value) {
                    case "10":
                        this.tcAuswahlMassivBeton.Text = "x";
                        break;
                    case "20":
                        this.tcAuswahlHolzFachwerk.Text = "x";
                        break;
                    case "30":
                        this.tcAuswahlMassivAb1949.Text = "x";
                        break;
                    case "40":
                        this.tcAuswahlMassivVor1918.Text = "x";
                        break;
                    case "50":
                        this.tcAuswahlMassiv1918_1948.Text = "x";
                        break;
                    case "60":
                        this.tcAuswahlStahlbetonSkelett.Text = "x";
                        break;
                    case "70":
                        this.tcAuswahlStahlFachwerk.Text = "x";
                        break;
                }
            }
        }

        /// <summary>
        /// The five waste quantities are display-only; unlike the disposal costs, they add to no
        /// total.
        /// </summary>
        public decimal BauabfallEntsorgungBeton {
            set {
                this.lblEntsorgungBetonBauabfallDaten.Text = value.ToString("N0");
            }
        }

        public decimal BauabfallEntsorgungZiegel {
            set {
                this.lblEntsorgungZiegelBauabfallDaten.Text = value.ToString("N0");
            }
        }

        public decimal BauabfallEntsorgungHolz {
            set {
                this.lblEntsorgungHolzBauabfallDaten.Text = value.ToString("N0");
            }
        }

        public decimal BauabfallEntsorgungMetalle {
            set {
                this.lblEntsorgungStahlMetalleBauabfallDaten.Text = value.ToString("N0");
            }
        }

        public decimal BauabfallEntsorgungRestabfall {
            set {
                this.lblEntsorgungRestabfallBauabfallDaten.Text = value.ToString("N0");
            }
        }

        /// <summary>
        /// Unit prices are display-only as well. No cost is calculated here from quantity times
        /// price; each material's cost comes in through its own setter.
        /// </summary>
        public decimal EinheitspreisEntsorgungBeton {
            set {
                this.lblEntsorgungBetonEinheitspreisDaten.Text = value.ToString("C2");
            }
        }

        public decimal EinheitspreisEntsorgungZiegel {
            set {
                this.lblEntsorgungZiegelEinheitspreisDaten.Text = value.ToString("C2");
            }
        }

        public decimal EinheitspreisEntsorgungHolz {
            set {
                this.lblEntsorgungHolzEinheitspreisDaten.Text = value.ToString("C2");
            }
        }

        public decimal EinheitspreisEntsorgungMetalle {
            set {
                this.lblEntsorgungStahlMetalleEinheitspreisDaten.Text = value.ToString("C2");
            }
        }

        public decimal EinheitspreisEntsorgungRestabfall {
            set {
                this.lblEntsorgungRestabfallEinheitspreisDaten.Text = value.ToString("C2");
            }
        }

        /// <summary>
        /// Each of the six disposal cost setters adds to the disposal subtotal and, through it, to
        /// the net total.
        /// </summary>
        public decimal KostenEntsorgungBeton {
            set {
                this.lblEntsorgungBetonKostenDaten.Text = value.ToString("C0");
                SetzeKostenEntsorgungEntkernt(value);
            }
        }

        public decimal KostenEntsorgungZiegel {
            set {
                this.lblEntsorgungZiegelKostenDaten.Text = value.ToString("C0");
                SetzeKostenEntsorgungEntkernt(value);
            }
        }

        public decimal KostenEntsorgungHolz {
            set {
                this.lblEntsorgungHolzKostenDaten.Text = value.ToString("C0");
                SetzeKostenEntsorgungEntkernt(value);
            }
        }

        public decimal KostenEntsorgungMetalle {
            set {
                this.lblEntsorgungStahlMetalleKostenDaten.Text = value.ToString("C0");
                SetzeKostenEntsorgungEntkernt(value);
            }
        }

        public decimal KostenEntsorgungRestabfall {
            set {
                this.lblEntsorgungRestabfallKostenDaten.Text = value.ToString("C0");
                SetzeKostenEntsorgungEntkernt(value);
            }
        }

        /// <summary>
        /// Problemstoffe has a cost setter here but no quantity or unit-price setter; its cost
        /// counts toward the disposal subtotal like the others.
        /// </summary>
        public decimal KostenEntsorgungProblemstoffe {
            set {
                this.lblEntsorgungProblemstoffeKostenDaten.Text = value.ToString("C0");
                SetzeKostenEntsorgungEntkernt(value);
            }
        }

        public string BemerkungEntsorgungProblemstoffe { get; set; }

        /// <summary>
        /// Same pattern as SetzeKostenRueckbauEntkernt, but for the disposal subtotal.
        /// </summary>
        private void SetzeKostenEntsorgungEntkernt(decimal wert) {
            _kostenEntsorgungEntkerntesGebaeude += wert;
            SetzeGesamtKosten(wert);
        }

        /// <summary>
        /// Deferred to print time so the label includes all six disposal costs whatever the setter
        /// order.
        /// </summary>
        private void lblKostenEntsorgungRohbauDaten_BeforePrint(object sender, CancelEventArgs e) {
            this.lblKostenEntsorgungRohbauDaten.Text = _kostenEntsorgungEntkerntesGebaeude.ToString("C0");
        }

        /// <summary>
        /// Gross is recomputed from the whole net after every addition, so it always equals 1.19
        /// times the net so far. For example, a net of 250,000 gives a gross of 297,500. The 19 %
        /// rate is _mwstSatz, which the VAT label handler uses too.
        /// </summary>
        private void SetzeGesamtKosten(decimal wert) {
            // Every amount that counts toward the estimate passes through here, including the two
            // derived shares, so this is the only place the net total grows.
            _gesamtKostenNetto += wert;
            _gesamtKostenBrutto = _gesamtKostenNetto * (1 + _mwstSatz);
        }

        /// <summary>
        /// Read at print time. The net includes the site-facility and engineering shares only if
        /// BerechneSonstigeKosten has already run from one of the other-costs labels.
        /// </summary>
        private void lblRBESKGesamtKostenNettoKostenDaten_BeforePrint(object sender, CancelEventArgs e) {
            this.lblRBESKGesamtKostenNettoKostenDaten.Text = _gesamtKostenNetto.ToString("C0");
        }

        /// <summary>
        /// VAT is derived from the net here rather than stored. The net, VAT and gross labels are
        /// each rounded to whole units on their own.
        /// </summary>
        private void lblRBESKGesamtKostenMwstKostenDaten_BeforePrint(object sender, CancelEventArgs e) {
            this.lblRBESKGesamtKostenMwstKostenDaten.Text = (_gesamtKostenNetto * _mwstSatz).ToString("C0");
        }

        /// <summary>
        /// Gross already follows the net through SetzeGesamtKosten, so nothing is computed here. It
        /// includes the derived shares on the same condition as the net label.
        /// </summary>
        private void lblRBESKGesamtKostenBruttoKostenDaten_BeforePrint(object sender, CancelEventArgs e) {
            this.lblRBESKGesamtKostenBruttoKostenDaten.Text = _gesamtKostenBrutto.ToString("C0");
        }

        /// <summary>
        /// Stores the fraction for BerechneSonstigeKosten and also formats it into the label's own
        /// text, which acts as the template. Like the other template setters, only the first call
        /// can fill the placeholder.
        /// </summary>
        public decimal SonstigeKostenBaustelleneinrichtungProzentsatz {
            set {
                _sonstigeKostenBaustelleneinrichtungProzentsatz = value;
                this.lblRBSonstigeKostenBaustelleneinrichtungDaten.Text = string.Format(this.lblRBSonstigeKostenBaustelleneinrichtungDaten.Text, value);
            }
        }

        /// <summary>
        /// Same as the site-facility rate. The stored fraction is applied to the net after the
        /// site-facility share has been added.
        /// </summary>
        public decimal SonstigeKostenIngenieurleistungenProzentsatz {
            set {
                _sonstigeKostenIngenieurleistungenProzentsatz = value;
                this.lblRBSonstigeKostenIngenieurleistungenDaten.Text = string.Format(this.lblRBSonstigeKostenIngenieurleistungenDaten.Text, value);
            }
        }

        /// <summary>
        /// Special costs count in both the other-costs sum and the net total. Through the net, they
        /// also become part of the base for both derived shares.
        /// </summary>
        public decimal Sonderkosten {
            set {
                _sonderkosten = value;
                this.lblRBSonstigeKostenSonderkostenKostenDaten.Text = value.ToString("C0");
                _rueckbauSonstigeKostenGesamt += _sonderkosten;
                SetzeGesamtKosten(value);
            }
        }

        /// <summary>
        /// Like Sonderkosten, this cost adds to the other-costs sum, the net total and so to the
        /// base of both shares.
        /// </summary>
        public decimal RueckbauOberirdischeAnlagen {
            set {
                _rueckbauOberirdischeAnlagen = value;
                this.lblRBSonstigeKostenRBOberirdischKostenDaten.Text = value.ToString("C0");
                _rueckbauSonstigeKostenGesamt += _rueckbauOberirdischeAnlagen;
                SetzeGesamtKosten(value);
            }
        }

        /// <summary>
        /// Same handling as RueckbauOberirdischeAnlagen, for below-ground structures.
        /// </summary>
        public decimal RueckbauUnterirdischeAnlagen {
            set {
                _rueckbauUnterirdischeAnlagen = value;
                this.lblRBSonstigeKostenRBUnterirdischKostenDaten.Text = value.ToString("C0");
                _rueckbauSonstigeKostenGesamt += _rueckbauUnterirdischeAnlagen;
                SetzeGesamtKosten(value);
            }
        }

        /// <summary>
        /// Baustelleneinrichtung als Anteil der Baukosten ohne Ingenieurleistungen, Ingenieurleistungen als Anteil
        /// der Baukosten einschließlich Baustelleneinrichtung; einmal beim Drucken, wenn alle Kosten gesetzt sind.
        /// </summary>
        private bool _sonstigeKostenBerechnet;

        /// <summary>
        /// Worked example: all setters bring the net to 200,000, with rates 0.05 and 0.10. Site
        /// facility is 200,000 × 0.05 = 10,000, which raises the net to 210,000. Engineering is
        /// 210,000 × 0.10 = 21,000, which raises the net to 231,000. Gross follows each step. Costs
        /// set after this has run raise the net but not the two shares.
        /// </summary>
        private void BerechneSonstigeKosten() {
            // Three BeforePrint handlers call this method. The flag lets only the first call add
            // the shares; without it, each label would add them to the totals again.
            if (_sonstigeKostenBerechnet) {
                return;
            }
            _sonstigeKostenBerechnet = true;

            // Everything already added to the net forms the base, including special costs, removal
            // of structures and SonstigeRueckbaukosten.
            _baukosten = _gesamtKostenNetto;
            _sonstigeKostenBaustelleneinrichtung = _baukosten * _sonstigeKostenBaustelleneinrichtungProzentsatz;
            SetzeGesamtKosten(_sonstigeKostenBaustelleneinrichtung);

            // Reads the net only after the site-facility share has been added, so that share is
            // part of the engineering base.
            _sonstigeKostenIngenieurleistungen = _gesamtKostenNetto * _sonstigeKostenIngenieurleistungenProzentsatz;
            SetzeGesamtKosten(_sonstigeKostenIngenieurleistungen);

            // The other-costs sum grows by both shares: 31,000 in the example above, on top of the
            // special and removal costs.
            _rueckbauSonstigeKostenGesamt += _sonstigeKostenBaustelleneinrichtung + _sonstigeKostenIngenieurleistungen;
        }

        /// <summary>
        /// Each of the three other-costs handlers calls BerechneSonstigeKosten first, so whichever
        /// label prints first triggers the calculation.
        /// </summary>
        private void lblRBSonstigeKostenBaustelleneinrichtungKostenDaten_BeforePrint(object sender, CancelEventArgs e) {
            BerechneSonstigeKosten();
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.Text = _sonstigeKostenBaustelleneinrichtung.ToString("C0");
        }

        /// <summary>
        /// Shows the engineering share from the single calculation. This handler never recomputes
        /// it.
        /// </summary>
        private void lblRBSonstigeKostenIngenieurleistungenKostenDaten_BeforePrint(object sender, CancelEventArgs e) {
            BerechneSonstigeKosten();
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.Text = _sonstigeKostenIngenieurleistungen.ToString("C0");
        }

        /// <summary>
        /// Shows the other-costs sum only after BerechneSonstigeKosten has added both shares to it.
        /// </summary>
        private void lblRBSonstigeKostenKostenSummeDaten_BeforePrint(object sender, CancelEventArgs e) {
            BerechneSonstigeKosten();
            this.lblRBSonstigeKostenKostenSummeDaten.Text = _rueckbauSonstigeKostenGesamt.ToString("C0");
        }
    }
}
