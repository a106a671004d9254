/*
 * Fills a DevExpress cost-estimate report for a standard building from values pushed in through
 * setters and from three tables of a DataSet, and computes every total in its own fields rather
 * than in report expressions. Each cost setter writes its label and adds the value to the running
 * net total through SetzeGesamtKosten. Each row printed by the three detail reports is added the
 * same way through SetzeSummeKostenDetailReport. BeforePrint handlers then read these sums, and
 * the first one that needs them calls BerechneSonstigeKosten, which derives the site-setup and
 * engineering shares from the net total reached so far and adds them once. Callers therefore set
 * each value once, and set Datenquelle, before the document is built; Seitenanzahl only holds a
 * value afterwards.
 */
using System;
using System.ComponentModel;
using System.Data;
using DevExpress.XtraReports.UI;

namespace PRJ_RueckbauDIG_Bericht
{
    /// <summary>
    /// Kostenschätzung (Anlage 3) für Standardgebäude: Entkernung mit ihren Entsorgungskosten (A1-4, die
    /// Entsorgungskosten als Unterberichte aus der Datenquelle), Rückbau und Entsorgung des Rohbaus (B5-6),
    /// sonstige Kosten und die Zusammenfassung.
    /// </summary>
    public partial class ReportAnlage3_KostenschaetzungStandard : DevExpress.XtraReports.UI.XtraReport, IReportAnlage3_Kostenschaetzung
    {
        // Laufende Summen: jeder Kosten-Setter und jede gedruckte Zeile der Entsorgungskosten zählt einmal
        private decimal _gesamtKostenNetto;
        /// <summary>
        /// Never accumulated on its own: SetzeGesamtKosten recomputes it from the whole net total
        /// each time, so it always matches _gesamtKostenNetto times (1 + _mwstSatz).
        /// </summary>
        private decimal _gesamtKostenBrutto;
        /// <summary>
        /// Sum of GesamtVolumenBisGok and GesamtVolumenUnterGok; it is only displayed and enters no
        /// cost.
        /// </summary>
        private decimal _gesamtVolumenRueckbauEntkerntesGebaeude;
        /// <summary>
        /// Sum of KostenBisGok and KostenUnterGok, printed by lblKostenRueckbauDaten_BeforePrint.
        /// </summary>
        private decimal _kostenRueckbauEntkerntesGebaeude;
        /// <summary>
        /// Sum of the five disposal costs Beton, Ziegel, Holz, Metalle and Problemstoffe, printed
        /// in lblKostenEntsorgungRohbauDaten.
        /// </summary>
        private decimal _kostenEntsorgungEntkerntesGebaeude;
        /// <summary>
        /// Both Entkernung fields are assigned rather than added to, because GibKostenANetto and
        /// the Entkernung label read them back; the net total still receives each assigned value.
        /// </summary>
        private decimal _kostenEntkernungDesGebaeudes;
        private decimal _kostenEntkernungDesGebaeudesZulagen;
        /// <summary>
        /// One sum per detail report, raised by every bound Kosten value in
        /// SetzeSummeKostenDetailReport and part of the A block in GibKostenANetto.
        /// </summary>
        private decimal _summeESKEntkernung;
        private decimal _summeESKGebaeudeschadstoffe;
        private decimal _summeESKGefaehrlicheAbfaelle;
        /// <summary>
        /// Factors stored by their setters and used only when BerechneSonstigeKosten runs.
        /// </summary>
        private decimal _sonstigeKostenBaustelleneinrichtungProzentsatz;
        private decimal _sonstigeKostenIngenieurleistungenProzentsatz;
        /// <summary>
        /// Results of BerechneSonstigeKosten; they stay zero until it has run.
        /// </summary>
        private decimal _sonstigeKostenBaustelleneinrichtung;
        private decimal _sonstigeKostenIngenieurleistungen;
        /// <summary>
        /// Sonderkosten plus both Rueckbau Anlagen values, and after BerechneSonstigeKosten also
        /// the two derived shares.
        /// </summary>
        private decimal _rueckbauSonstigeKostenGesamt;
        /// <summary>
        /// Guard that keeps the derived shares from being added to the totals more than once,
        /// although nine BeforePrint handlers call BerechneSonstigeKosten.
        /// </summary>
        private bool _sonstigeKostenBerechnet;
        /// <summary>
        /// Null, or a DataSet without one of the three tables, hides the matching detail report in
        /// UnterberichtBinden.
        /// </summary>
        private DataSet _datenquelle;

        private DevExpress.XtraReports.UI.XRLabel lblHochbauamt;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel xrLabel48;
        private DevExpress.XtraReports.UI.XRPanel pnlRBEntkernung;
        private DevExpress.XtraReports.UI.XRLabel xrLabel26;
        private DevExpress.XtraReports.UI.XRLabel xrLabel12;
        private DevExpress.XtraReports.UI.XRLabel xrLabel17;
        private DevExpress.XtraReports.UI.XRLabel xrLabel18;
        private DevExpress.XtraReports.UI.XRLabel lblZulagenGebaeudeschadstoffeKostenDaten;
        private DevExpress.XtraReports.UI.XRLabel lblEntkernungKostenDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel27;
        private DevExpress.XtraReports.UI.XRLabel xrLabel19;
        private DevExpress.XtraReports.UI.XRLabel lblKostenRueckbauEntkernungDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel33;
        private DevExpress.XtraReports.UI.XRLabel lblAnlehnung;
        private DevExpress.XtraReports.UI.XRLabel lblKostenschaetzungGebaeude;
        private DevExpress.XtraReports.UI.XRLine xrLine2;
        private DevExpress.XtraReports.UI.XRPanel pnlESKEntkernt;
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungProblemstoffeBemerkung;
        private DevExpress.XtraReports.UI.XRLabel xrLabel46;
        private DevExpress.XtraReports.UI.XRLabel lblEntsorgungProblemstoffeKostenDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel43;
        private DevExpress.XtraReports.UI.XRLabel xrLabel41;
        private DevExpress.XtraReports.UI.XRLabel xrLabel40;
        private DevExpress.XtraReports.UI.XRLabel xrLabel39;
        private DevExpress.XtraReports.UI.XRLabel xrLabel38;
        private DevExpress.XtraReports.UI.XRLabel xrLabel37;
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
        private DevExpress.XtraReports.UI.XRLabel xrLabel24;
        private DevExpress.XtraReports.UI.XRLabel xrLabel23;
        private DevExpress.XtraReports.UI.XRLabel xrLabel22;
        private DevExpress.XtraReports.UI.XRLabel xrLabel21;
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
        private DevExpress.XtraReports.UI.XRLabel xrLabel8;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel lblQuellenAngabe;
        private DevExpress.XtraReports.UI.XRLabel lblOverlay;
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
        /// The tcAuswahl cells are the ones the Gebaeudetyp setter marks; the other cells of these
        /// rows are left untouched by code.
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
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel10;
        private DevExpress.XtraReports.UI.XRLabel lblKostenEntsorgungRohbauDaten;
        private DevExpress.XtraReports.UI.XRPanel pnlRBEntkernt;
        private DevExpress.XtraReports.UI.XRLabel lblKostenRueckbauText;
        private DevExpress.XtraReports.UI.XRLabel lblKostenRueckbauDaten;
        private DevExpress.XtraReports.UI.XRLabel lblGesamtvolumenSummeText;
        private DevExpress.XtraReports.UI.XRLabel lblGesamtvolumenSummeDaten;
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
        private DevExpress.XtraReports.UI.XRLabel lblAdresseHochbauamt;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileLo;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileLu;
        private DevExpress.XtraReports.UI.XRPictureBox pbLandeswappen;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfoFusszeile;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRLabel lblFusszeileRo;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.XRLabel lblHeaderBetreffDaten;
        private DevExpress.XtraReports.UI.XRLabel lblHeaderWEDaten;
        private DevExpress.XtraReports.UI.XRLabel lblHeaderLiegenschaftDaten;
        private DevExpress.XtraReports.UI.XRLabel lblHeaderBetreffText;
        private DevExpress.XtraReports.UI.XRLabel lblHeaderWEText;
        private DevExpress.XtraReports.UI.XRLabel lblHeaderLiegenschaftText;
        private DevExpress.XtraReports.UI.XRLabel lblHeaderBausubstanz;
        private DevExpress.XtraReports.UI.XRPictureBox xrPictureBox1;
        private DevExpress.XtraReports.UI.XRLabel lblHochbauamtReportHeader;
        private DevExpress.XtraReports.UI.XRLabel lblAdresseHochbauamtReportHeader;
        private DevExpress.XtraReports.UI.XRControlStyle xrControlStyle1;
        private DevExpress.XtraReports.UI.DetailReportBand drESKEntkernung;
        private DevExpress.XtraReports.UI.DetailBand dbESKEntkernung;
        private DevExpress.XtraReports.UI.XRLabel lblESKEntkernungAbfallartDaten;
        private DevExpress.XtraReports.UI.XRLabel lblESKEntkernungAvvNrDaten;
        private DevExpress.XtraReports.UI.XRLabel lblESKEntkernungLfdNrDaten;
        private DevExpress.XtraReports.UI.XRLabel lblESKEntkernungBauabfallDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel34;
        private DevExpress.XtraReports.UI.XRLabel lblESKEntkernungEinheitskostenDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel52;
        private DevExpress.XtraReports.UI.XRLabel lblESKEntkernungKostenDaten;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel11;
        private DevExpress.XtraReports.UI.XRLabel xrLabel50;
        private DevExpress.XtraReports.UI.XRLabel xrLabel51;
        private DevExpress.XtraReports.UI.XRLabel xrLabel28;
        private DevExpress.XtraReports.UI.XRLabel xrLabel53;
        private DevExpress.XtraReports.UI.XRLabel xrLabel54;
        private DevExpress.XtraReports.UI.XRLabel xrLabel49;
        private DevExpress.XtraReports.UI.XRLabel xrLabel61;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        private DevExpress.XtraReports.UI.XRLabel lblESKEntkernungKostenSummeDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel55;
        private DevExpress.XtraReports.UI.DetailReportBand drESKGebaeudeschadstoffe;
        private DevExpress.XtraReports.UI.DetailBand dbESKGebaeudeschadstoffe;
        private DevExpress.XtraReports.UI.XRLabel lblESKGebaeudeschadstoffeLfdNrDaten;
        private DevExpress.XtraReports.UI.XRLabel lblESKGebaeudeschadstoffeAvvNrDaten;
        private DevExpress.XtraReports.UI.XRLabel lblESKGebaeudeschadstoffeAbfallartDaten;
        private DevExpress.XtraReports.UI.XRLabel lblESKGebaeudeschadstoffeBauabfallDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel44;
        private DevExpress.XtraReports.UI.XRLabel lblESKGebaeudeschadstoffeEinheitskostenDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel65;
        private DevExpress.XtraReports.UI.XRLabel lblESKGebaeudeschadstoffeKostenDaten;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel35;
        private DevExpress.XtraReports.UI.XRLabel xrLabel67;
        private DevExpress.XtraReports.UI.XRLabel xrLabel66;
        private DevExpress.XtraReports.UI.XRLabel xrLabel42;
        private DevExpress.XtraReports.UI.XRLabel xrLabel64;
        private DevExpress.XtraReports.UI.XRLabel xrLabel63;
        private DevExpress.XtraReports.UI.XRLabel xrLabel62;
        private DevExpress.XtraReports.UI.XRLabel xrLabel70;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter2;
        private DevExpress.XtraReports.UI.XRLabel lblESKGebaeudeschadstoffeKostenSummeDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel68;
        private DevExpress.XtraReports.UI.DetailReportBand drESKGefaehrlicheAbfaelle;
        private DevExpress.XtraReports.UI.DetailBand dbESKGefaehrlicheAbfaelle;
        private DevExpress.XtraReports.UI.XRLabel lblESKGefaehrlicheAbfaelleBauabfallDaten;
        private DevExpress.XtraReports.UI.XRLabel lblESKGefaehrlicheAbfaelleKostenDaten;
        private DevExpress.XtraReports.UI.XRLabel lblESKGefaehrlicheAbfaelleEinheitskostenDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel58;
        private DevExpress.XtraReports.UI.XRLabel lblESKGefaehrlicheAbfaelleAbfallartDaten;
        private DevExpress.XtraReports.UI.XRLabel lblESKGefaehrlicheAbfaelleAvvNrDaten;
        private DevExpress.XtraReports.UI.XRLabel lblESKGefaehrlicheAbfaelleLfdNrDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel78;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader3;
        private DevExpress.XtraReports.UI.XRLabel xrLabel56;
        private DevExpress.XtraReports.UI.XRLabel xrLabel76;
        private DevExpress.XtraReports.UI.XRLabel xrLabel77;
        private DevExpress.XtraReports.UI.XRLabel xrLabel57;
        private DevExpress.XtraReports.UI.XRLabel xrLabel79;
        private DevExpress.XtraReports.UI.XRLabel xrLabel80;
        private DevExpress.XtraReports.UI.XRLabel xrLabel75;
        private DevExpress.XtraReports.UI.XRLabel xrLabel73;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter3;
        private DevExpress.XtraReports.UI.XRLabel lblESKGefaehrlicheAbfaelleKostenSummeDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel81;
        private DevExpress.XtraReports.UI.DetailReportBand drRestVonHaupt;
        private DevExpress.XtraReports.UI.DetailBand dbRestVonHaupt;
        private DevExpress.XtraReports.UI.XRPanel pnlZusammenfassungKosten;
        private DevExpress.XtraReports.UI.XRLine xrLine4;
        private DevExpress.XtraReports.UI.XRLabel lblZusammenfassungKostenGesamtBruttoDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel115;
        private DevExpress.XtraReports.UI.XRLabel xrLabel113;
        private DevExpress.XtraReports.UI.XRLabel lblZusammenfassungKostenBBruttoDaten;
        private DevExpress.XtraReports.UI.XRLabel lblZusammenfassungKostenBNettoDaten;
        private DevExpress.XtraReports.UI.XRLabel lblZusammenfassungKostenABruttoDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel106;
        private DevExpress.XtraReports.UI.XRLabel xrLabel105;
        private DevExpress.XtraReports.UI.XRLabel xrLabel104;
        private DevExpress.XtraReports.UI.XRLabel xrLabel103;
        private DevExpress.XtraReports.UI.XRLabel xrLabel102;
        private DevExpress.XtraReports.UI.XRLabel xrLabel101;
        private DevExpress.XtraReports.UI.XRLabel xrLabel96;
        private DevExpress.XtraReports.UI.XRLabel xrLabel98;
        private DevExpress.XtraReports.UI.XRLabel xrLabel99;
        private DevExpress.XtraReports.UI.XRLabel lblZusammenfassungKostenANettoDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel97;
        private DevExpress.XtraReports.UI.XRLabel xrLabel110;
        private DevExpress.XtraReports.UI.XRLabel xrLabel111;
        private DevExpress.XtraReports.UI.XRLabel xrLabel112;
        private DevExpress.XtraReports.UI.XRLabel xrLabel114;
        private DevExpress.XtraReports.UI.XRLine xrLine3;
        private DevExpress.XtraReports.UI.XRLabel xrLabel95;
        private DevExpress.XtraReports.UI.XRLabel xrLabel88;
        private DevExpress.XtraReports.UI.XRPanel pnlRBESKGesamt;
        private DevExpress.XtraReports.UI.XRLabel lblRBESKGesamtKostenMwstKostenDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel69;
        private DevExpress.XtraReports.UI.XRLabel xrLabel60;
        private DevExpress.XtraReports.UI.XRLabel lblRBESKGesamtKostenBruttoDaten;
        private DevExpress.XtraReports.UI.XRLabel lblRBESKGesamtKostenBruttoKostenDaten;
        private DevExpress.XtraReports.UI.XRLabel lblRBESKGesamtKostenNettoDaten;
        private DevExpress.XtraReports.UI.XRLabel lblRBESKGesamtKostenNettoKostenDaten;
        private DevExpress.XtraReports.UI.XRLabel xrLabel89;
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
        private DevExpress.XtraReports.UI.XRLabel xrLabel74;

        public ReportAnlage3_KostenschaetzungStandard()
        {
            InitializeComponent();
        }

        public string FusszeileLiegenschaft
        {
            // Plain text for the footer label; unlike the header setters it is not used as a
            // format template.
            set { this.lblFusszeileLu.Text = value; }
        }

        /// <summary>
        /// Füllt die Platzhalter {0} der Überschrift und der Gesamtkosten mit der Gebäudenummer
        /// </summary>
        public string GebaeudeNummer
        {
            set
            {
                // Each label text serves as its own format template, so the first assignment
                // replaces {0}; after that the text no longer holds the placeholder {0}, and a
                // later assignment leaves it unchanged.
                this.lblKostenschaetzungGebaeude.Text = string.Format(this.lblKostenschaetzungGebaeude.Text, value);
                this.lblRBESKGesamtKostenNettoDaten.Text = string.Format(this.lblRBESKGesamtKostenNettoDaten.Text, value);
                this.lblRBESKGesamtKostenBruttoDaten.Text = string.Format(this.lblRBESKGesamtKostenBruttoDaten.Text, value);
            }
        }

        /// <summary>
        /// Liegenschaft in {0}, Bereich in {1} des Kopfs (in beliebiger Reihenfolge gesetzt)
        /// </summary>
        public string LiegenschaftName
        {
            set
            {
                // Lets the two setters run in either order on a template such as {0}{1}. Name
                // "Hof" first: {1} is present, so "{0}" is passed back in for it and the text
                // becomes "Hof{0}"; BereichName "Nord" then sees no {1} and gives "Hof, Nord".
                // Reverse order: BereichName makes "{0}, Nord", and LiegenschaftName then fills
                // {0} to the same "Hof, Nord".
                if (lblHeaderLiegenschaftDaten.Text.Contains("{1}"))
                    this.lblHeaderLiegenschaftDaten.Text = string.Format(this.lblHeaderLiegenschaftDaten.Text, value, "{0}");
                else
                    this.lblHeaderLiegenschaftDaten.Text = string.Format(this.lblHeaderLiegenschaftDaten.Text, value);
            }
        }

        public string LiegenschaftBereichName
        {
            set
            {
                // A null or empty Bereich is passed through unchanged, so no separating comma
                // appears; any other value gets ", " in front of it.
                if (!lblHeaderLiegenschaftDaten.Text.Contains("{1}"))
                    this.lblHeaderLiegenschaftDaten.Text = string.Format(this.lblHeaderLiegenschaftDaten.Text, string.IsNullOrEmpty(value) ? value : ", " + value);
                else
                    this.lblHeaderLiegenschaftDaten.Text = string.Format(this.lblHeaderLiegenschaftDaten.Text, "{0}", string.IsNullOrEmpty(value) ? value : ", " + value);
            }
        }

        public string WENummer
        {
            set { this.lblHeaderWEDaten.Text = value; }
        }

        /// <summary>
        /// Seitenzahl des erzeugten Dokuments (erst nach CreateDocument gesetzt)
        /// </summary>
        public int Seitenanzahl { get; private set; }

        /// <summary>
        /// DataSet mit den Tabellen der Entsorgungskosten der Entkernung (EntsorgungskostenEntkernungNichtGefaehrlich,
        /// EntsorgungskostenEntkernungGefaehrlich, EntsorgungskostenEntkernungGefaehrlichBetriebsstoffe)
        /// </summary>
        public DataSet Datenquelle
        {
            get { return _datenquelle; }
            set { _datenquelle = value; }
        }

        private void xrPageInfoFusszeile_PrintOnPage(object sender, PrintOnPageEventArgs e)
        {
            // The page count becomes known while pages are printed, and the last value seen here
            // is kept; before the document has been built the property is still 0.
            Seitenanzahl = e.PageCount;
        }

        /// <summary>
        /// Bindet die drei Unterberichte der Entsorgungskosten an ihre Tabellen der Datenquelle
        /// </summary>
        private void ReportAnlage3_Kostenschaetzung_DataSourceDemanded(object sender, EventArgs e)
        {
            // All three tables share the columns lfdnr, beschreibung, bauabfall and kosten; only
            // the AVV-number and unit-price columns differ, with the suffixes _unbelastet and
            // _belastet for the first two and plain names for the third.
            UnterberichtBinden(drESKEntkernung, "EntsorgungskostenEntkernungNichtGefaehrlich", "abfallschluessel_unbelastet", "ep_unbelastet",
                lblESKEntkernungLfdNrDaten, lblESKEntkernungAvvNrDaten, lblESKEntkernungAbfallartDaten,
                lblESKEntkernungBauabfallDaten, lblESKEntkernungEinheitskostenDaten, lblESKEntkernungKostenDaten);
            UnterberichtBinden(drESKGebaeudeschadstoffe, "EntsorgungskostenEntkernungGefaehrlich", "abfallschluessel_belastet", "ep_belastet",
                lblESKGebaeudeschadstoffeLfdNrDaten, lblESKGebaeudeschadstoffeAvvNrDaten, lblESKGebaeudeschadstoffeAbfallartDaten,
                lblESKGebaeudeschadstoffeBauabfallDaten, lblESKGebaeudeschadstoffeEinheitskostenDaten, lblESKGebaeudeschadstoffeKostenDaten);
            UnterberichtBinden(drESKGefaehrlicheAbfaelle, "EntsorgungskostenEntkernungGefaehrlichBetriebsstoffe", "abfallschluessel", "einheitspreis",
                lblESKGefaehrlicheAbfaelleLfdNrDaten, lblESKGefaehrlicheAbfaelleAvvNrDaten, lblESKGefaehrlicheAbfaelleAbfallartDaten,
                lblESKGefaehrlicheAbfaelleBauabfallDaten, lblESKGefaehrlicheAbfaelleEinheitskostenDaten, lblESKGefaehrlicheAbfaelleKostenDaten);
        }

        /// <summary>
        /// Ohne Tabelle in der Datenquelle wird der Unterbericht nicht gedruckt
        /// </summary>
        private void UnterberichtBinden(DetailReportBand unterbericht, string tabelle, string spalteAvvNr, string spalteEinheitskosten,
            XRLabel lfdNr, XRLabel avvNr, XRLabel abfallart, XRLabel bauabfall, XRLabel einheitskosten, XRLabel kosten)
        {
            // Hiding instead of binding keeps a missing table from failing the report; that
            // section then adds nothing to its sum or to the net total.
            if (_datenquelle == null || !_datenquelle.Tables.Contains(tabelle))
            {
                unterbericht.Visible = false;
                return;
            }

            // Must run before the detail report fetches its rows, since DataSource and DataMember
            // are only assigned here.
            unterbericht.DataSource = _datenquelle;
            unterbericht.DataMember = tabelle;
            // Binding paths carry the table name as prefix to match DataMember, for example
            // EntsorgungskostenEntkernungGefaehrlich.ep_belastet for the unit price of the second
            // report.
            lfdNr.DataBindings.Add("Text", null, tabelle + ".lfdnr");
            avvNr.DataBindings.Add("Text", null, tabelle + "." + spalteAvvNr);
            abfallart.DataBindings.Add("Text", null, tabelle + ".beschreibung");
            // N2 shows the quantity with two decimals, C2 the unit price as currency with cents,
            // and C0 the cost as currency rounded to whole units, all in the current culture.
            bauabfall.DataBindings.Add("Text", null, tabelle + ".bauabfall", "{0:N2}");
            einheitskosten.DataBindings.Add("Text", null, tabelle + "." + spalteEinheitskosten, "{0:C2}");
            kosten.DataBindings.Add("Text", null, tabelle + ".kosten", "{0:C0}");
        }

        /// <summary>
        /// Addiert die Kosten jeder gedruckten Zeile eines Unterberichts zu dessen Summe (Gruppenfuß) und zu den Gesamtkosten
        /// </summary>
        private void SetzeSummeKostenDetailReport(object sender, BindingEventArgs e)
        {
            // Null and DBNull count as zero. The unrounded value is summed: two rows of 10.40 each
            // print as 10 under C0, but the footer shows 21 because it rounds 20.80.
            decimal kosten = (e.Value == null || e.Value == DBNull.Value) ? decimal.Zero : Convert.ToDecimal(e.Value);

            // The sender is compared by reference with the three Kosten labels. The footer label
            // is rewritten after every row, so once the last row is done it shows the complete
            // sum.
            if (sender == lblESKEntkernungKostenDaten)
            {
                _summeESKEntkernung += kosten;
                this.lblESKEntkernungKostenSummeDaten.Text = _summeESKEntkernung.ToString("C0");
            }
            else if (sender == lblESKGebaeudeschadstoffeKostenDaten)
            {
                _summeESKGebaeudeschadstoffe += kosten;
                this.lblESKGebaeudeschadstoffeKostenSummeDaten.Text = _summeESKGebaeudeschadstoffe.ToString("C0");
            }
            else if (sender == lblESKGefaehrlicheAbfaelleKostenDaten)
            {
                _summeESKGefaehrlicheAbfaelle += kosten;
                this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.Text = _summeESKGefaehrlicheAbfaelle.ToString("C0");
            }
            // Every bound value is also added to the net total, including one from a sender that
            // matches none of the three labels.
            SetzeGesamtKosten(kosten);
        }

        /// <summary>
        /// Kosten der Entkernung (ohne Schadstoffe)
        /// </summary>
        public decimal KostenEntkernungDesGebaeudes
        {
            set
            {
                // Assigned instead of added, so a later assignment replaces it in part A and in
                // the Entkernung label, while the net total keeps every value it was given.
                _kostenEntkernungDesGebaeudes = value;
                this.lblEntkernungKostenDaten.Text = value.ToString("C0");
                SetzeGesamtKosten(value);
            }
        }

        /// <summary>
        /// Zulagen der Entkernung für Gebäudeschadstoffe
        /// </summary>
        public decimal KostenEntkernungDesGebaeudesZulagen
        {
            set
            {
                // Like KostenEntkernungDesGebaeudes: stored for part A and the Entkernung label,
                // and added to the net total.
                _kostenEntkernungDesGebaeudesZulagen = value;
                this.lblZulagenGebaeudeschadstoffeKostenDaten.Text = value.ToString("C0");
                SetzeGesamtKosten(value);
            }
        }

        private void lblKostenRueckbauEntkernungDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            // Reads both fields at print time, for example 30000 and 5000 print as 35000 in
            // currency format without decimals.
            this.lblKostenRueckbauEntkernungDaten.Text = (_kostenEntkernungDesGebaeudes + _kostenEntkernungDesGebaeudesZulagen).ToString("C0");
        }

        public decimal GesamtVolumenBisGok
        {
            set
            {
                // N0 only rounds the display; the unrounded value goes into the volume sum.
                this.lblGesamtvolumenBisGOKDaten.Text = value.ToString("N0");
                SetzeGesamtVolumenRueckbauEntkernt(value);
            }
        }

        public decimal GesamtVolumenUnterGok
        {
            set
            {
                // Second of the two volumes summed in SetzeGesamtVolumenRueckbauEntkernt; the sum
                // label shows the total reached after each call.
                this.lblGesamtvolumenUnterGOKDaten.Text = value.ToString("N0");
                SetzeGesamtVolumenRueckbauEntkernt(value);
            }
        }

        public decimal EinheitskostenBisGok
        {
            // Unit costs are display-only: the report never multiplies them with the volumes, and
            // KostenBisGok and KostenUnterGok arrive already computed.
            set { this.lblEinheitskostenBisGOKDaten.Text = value.ToString("C2"); }
        }

        public decimal EinheitskostenUnterGok
        {
            set { this.lblEinheitskostenUnterGOKDaten.Text = value.ToString("C2"); }
        }

        public decimal KostenBisGok
        {
            set
            {
                // Counts toward both the Rückbau sum and the net total, so a second assignment
                // adds its value again.
                this.lblKostenBisGOKDaten.Text = value.ToString("C0");
                SetzeKostenRueckbauEntkernt(value);
            }
        }

        public decimal KostenUnterGok
        {
            set
            {
                this.lblKostenUnterGOKDaten.Text = value.ToString("C0");
                SetzeKostenRueckbauEntkernt(value);
            }
        }

        private void SetzeGesamtVolumenRueckbauEntkernt(decimal wert)
        {
            // Accumulates and rewrites the sum label after each call: 1200 for BisGok and then 300
            // for UnterGok display 1500.
            _gesamtVolumenRueckbauEntkerntesGebaeude += wert;
            this.lblGesamtvolumenSummeDaten.Text = _gesamtVolumenRueckbauEntkerntesGebaeude.ToString("N0");
        }

        private void SetzeKostenRueckbauEntkernt(decimal wert)
        {
            // Every Rückbau cost also raises the net total, for example 80000 and 20000 give
            // 100000 in both sums when nothing else has been set.
            _kostenRueckbauEntkerntesGebaeude += wert;
            SetzeGesamtKosten(wert);
        }

        private void lblKostenRueckbauDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            // Read at print time, so both Kosten setters have to run before the document is
            // created.
            this.lblKostenRueckbauDaten.Text = _kostenRueckbauEntkerntesGebaeude.ToString("C0");
        }

        /// <summary>
        /// Markiert die Zeile des Gebäudetyps mit "x"
        /// </summary>
        public string Gebaeudetyp
        {
            set
            {
                // Each of the seven codes marks exactly one cell; the cases are not in the order
                // of the table rows. Any other value, null included, marks nothing, and assigning
                // two codes marks two rows.
                switch (value)
                {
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

        public decimal BauabfallEntsorgungBeton
        {
            // Quantities and unit prices of the four materials only fill labels; only the Kosten
            // setters below change any total.
            set { this.lblEntsorgungBetonBauabfallDaten.Text = value.ToString("N0"); }
        }

        public decimal BauabfallEntsorgungZiegel
        {
            set { this.lblEntsorgungZiegelBauabfallDaten.Text = value.ToString("N0"); }
        }

        public decimal BauabfallEntsorgungHolz
        {
            set { this.lblEntsorgungHolzBauabfallDaten.Text = value.ToString("N0"); }
        }

        public decimal BauabfallEntsorgungMetalle
        {
            set { this.lblEntsorgungStahlMetalleBauabfallDaten.Text = value.ToString("N0"); }
        }

        public decimal EinheitspreisEntsorgungBeton
        {
            set { this.lblEntsorgungBetonEinheitspreisDaten.Text = value.ToString("C2"); }
        }

        public decimal EinheitspreisEntsorgungZiegel
        {
            set { this.lblEntsorgungZiegelEinheitspreisDaten.Text = value.ToString("C2"); }
        }

        public decimal EinheitspreisEntsorgungHolz
        {
            set { this.lblEntsorgungHolzEinheitspreisDaten.Text = value.ToString("C2"); }
        }

        public decimal EinheitspreisEntsorgungMetalle
        {
            set { this.lblEntsorgungStahlMetalleEinheitspreisDaten.Text = value.ToString("C2"); }
        }

        public decimal KostenEntsorgungBeton
        {
            set
            {
                // The five disposal setters from here on add to both the disposal sum and the net
                // total through SetzeKostenEntsorgungEntkernt.
                this.lblEntsorgungBetonKostenDaten.Text = value.ToString("C0");
                SetzeKostenEntsorgungEntkernt(value);
            }
        }

        public decimal KostenEntsorgungZiegel
        {
            set
            {
                this.lblEntsorgungZiegelKostenDaten.Text = value.ToString("C0");
                SetzeKostenEntsorgungEntkernt(value);
            }
        }

        public decimal KostenEntsorgungHolz
        {
            set
            {
                this.lblEntsorgungHolzKostenDaten.Text = value.ToString("C0");
                SetzeKostenEntsorgungEntkernt(value);
            }
        }

        public decimal KostenEntsorgungMetalle
        {
            set
            {
                this.lblEntsorgungStahlMetalleKostenDaten.Text = value.ToString("C0");
                SetzeKostenEntsorgungEntkernt(value);
            }
        }

        public decimal KostenEntsorgungProblemstoffe
        {
            set
            {
                this.lblEntsorgungProblemstoffeKostenDaten.Text = value.ToString("C0");
                SetzeKostenEntsorgungEntkernt(value);
            }
        }

        public string BemerkungEntsorgungProblemstoffe
        {
            // Remark text only; it changes no total.
            set { this.lblEntsorgungProblemstoffeBemerkung.Text = value; }
        }

        private void SetzeKostenEntsorgungEntkernt(decimal wert)
        {
            // Fed by exactly five setters: Beton, Ziegel, Holz, Metalle and Problemstoffe.
            _kostenEntsorgungEntkerntesGebaeude += wert;
            SetzeGesamtKosten(wert);
        }

        private void lblKostenEntsorgungRohbauDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            // Read at print time, so it covers only the disposal setters called before the
            // document is created.
            this.lblKostenEntsorgungRohbauDaten.Text = _kostenEntsorgungEntkerntesGebaeude.ToString("C0");
        }

        public decimal SonstigeKostenBaustelleneinrichtungProzentsatz
        {
            set
            {
                // Kept as a factor for BerechneSonstigeKosten. The label text is used as a format
                // template and gets the raw value, so only the first assignment fills its
                // placeholder.
                _sonstigeKostenBaustelleneinrichtungProzentsatz = value;
                this.lblRBSonstigeKostenBaustelleneinrichtungDaten.Text = string.Format(this.lblRBSonstigeKostenBaustelleneinrichtungDaten.Text, value);
            }
        }

        public decimal SonstigeKostenIngenieurleistungenProzentsatz
        {
            set
            {
                _sonstigeKostenIngenieurleistungenProzentsatz = value;
                // Same handling as the site-setup factor: stored for BerechneSonstigeKosten, with
                // the raw value written into the label template.
                this.lblRBSonstigeKostenIngenieurleistungenDaten.Text = string.Format(this.lblRBSonstigeKostenIngenieurleistungenDaten.Text, value);
            }
        }

        public decimal Sonderkosten
        {
            set
            {
                // The three directly set other costs go into both the other-costs sum and the net
                // total, so they also enlarge the base for the derived shares, provided they are
                // set before printing.
                this.lblRBSonstigeKostenSonderkostenKostenDaten.Text = value.ToString("C0");
                _rueckbauSonstigeKostenGesamt += value;
                SetzeGesamtKosten(value);
            }
        }

        public decimal RueckbauOberirdischeAnlagen
        {
            set
            {
                this.lblRBSonstigeKostenRBOberirdischKostenDaten.Text = value.ToString("C0");
                _rueckbauSonstigeKostenGesamt += value;
                SetzeGesamtKosten(value);
            }
        }

        public decimal RueckbauUnterirdischeAnlagen
        {
            set
            {
                this.lblRBSonstigeKostenRBUnterirdischKostenDaten.Text = value.ToString("C0");
                _rueckbauSonstigeKostenGesamt += value;
                SetzeGesamtKosten(value);
            }
        }

        /// <summary>
        /// Baustelleneinrichtung als Anteil der Baukosten ohne Ingenieurleistungen, Ingenieurleistungen als Anteil
        /// der Baukosten einschließlich Baustelleneinrichtung; einmal beim Drucken, wenn alle Kosten gesetzt sind
        /// </summary>
        private void BerechneSonstigeKosten()
        {
            // Without the guard each of the nine callers would add the shares again and inflate
            // every total.
            if (_sonstigeKostenBerechnet)
                return;
            _sonstigeKostenBerechnet = true;

            // Base is the net total of everything set or printed so far: with 100000 and a factor
            // of 0.05 the site setup is 5000, and the net total becomes 105000.
            _sonstigeKostenBaustelleneinrichtung = _gesamtKostenNetto * _sonstigeKostenBaustelleneinrichtungProzentsatz;
            SetzeGesamtKosten(_sonstigeKostenBaustelleneinrichtung);

            // Reads the net total after the site-setup share has been added, so with a factor of
            // 0.10 the engineering share is 10500 and the net total reaches 115500.
            _sonstigeKostenIngenieurleistungen = _gesamtKostenNetto * _sonstigeKostenIngenieurleistungenProzentsatz;
            SetzeGesamtKosten(_sonstigeKostenIngenieurleistungen);

            // Adds both shares to the other-costs sum after they have been computed, so the sum
            // label shows them together with the three directly set amounts.
            _rueckbauSonstigeKostenGesamt += _sonstigeKostenBaustelleneinrichtung + _sonstigeKostenIngenieurleistungen;
        }

        private void lblRBSonstigeKostenBaustelleneinrichtungKostenDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            // Each cost label of the other-costs block and of the totals calls
            // BerechneSonstigeKosten first, so the values exist regardless of which label prints
            // first.
            BerechneSonstigeKosten();
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.Text = _sonstigeKostenBaustelleneinrichtung.ToString("C0");
        }

        private void lblRBSonstigeKostenIngenieurleistungenKostenDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            BerechneSonstigeKosten();
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.Text = _sonstigeKostenIngenieurleistungen.ToString("C0");
        }

        private void lblRBSonstigeKostenKostenSummeDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            // Shows Sonderkosten, both Anlagen values and the two shares, for example 2000 + 3000
            // + 1000 + 5000 + 10500 = 21500.
            BerechneSonstigeKosten();
            this.lblRBSonstigeKostenKostenSummeDaten.Text = _rueckbauSonstigeKostenGesamt.ToString("C0");
        }

        private void SetzeGesamtKosten(decimal wert)
        {
            // With a net total of 115500 and a _mwstSatz of 0.19, the gross total becomes 137445.
            _gesamtKostenNetto += wert;
            _gesamtKostenBrutto = _gesamtKostenNetto * (1 + _mwstSatz);
        }

        private void lblRBESKGesamtKostenNettoKostenDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            BerechneSonstigeKosten();
            // Printed after BerechneSonstigeKosten, so the net total includes both derived shares.
            this.lblRBESKGesamtKostenNettoKostenDaten.Text = _gesamtKostenNetto.ToString("C0");
        }

        private void lblRBESKGesamtKostenMwstKostenDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            BerechneSonstigeKosten();
            // Tax as net total times _mwstSatz, which equals gross minus net: 115500 × 0.19 =
            // 21945.
            this.lblRBESKGesamtKostenMwstKostenDaten.Text = (_gesamtKostenNetto * _mwstSatz).ToString("C0");
        }

        private void lblRBESKGesamtKostenBruttoKostenDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            BerechneSonstigeKosten();
            this.lblRBESKGesamtKostenBruttoKostenDaten.Text = _gesamtKostenBrutto.ToString("C0");
        }

        /// <summary>
        /// A1-4: Entkernung und Entsorgung der Entkernung
        /// </summary>
        private decimal GibKostenANetto()
        {
            // Only detail-report rows bound before the call are in the three sums, so the value
            // depends on the report having printed those sections first.
            return _kostenEntkernungDesGebaeudes + _kostenEntkernungDesGebaeudesZulagen + _summeESKEntkernung + _summeESKGebaeudeschadstoffe + _summeESKGefaehrlicheAbfaelle;
        }

        private void lblZusammenfassungKostenANettoDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            // No call to BerechneSonstigeKosten is needed here, since part A contains none of the
            // derived shares.
            this.lblZusammenfassungKostenANettoDaten.Text = GibKostenANetto().ToString("C0");
        }

        private void lblZusammenfassungKostenABruttoDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            // Gross for part A is computed from its own net value, for example 40000 × 1.19 =
            // 47600.
            this.lblZusammenfassungKostenABruttoDaten.Text = (GibKostenANetto() * (1 + _mwstSatz)).ToString("C0");
        }

        /// <summary>
        /// B5-6: Rückbau und Entsorgung des Rohbaus mit den sonstigen Kosten, also alles außer A
        /// </summary>
        private void lblZusammenfassungKostenBNettoDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            // Part B is obtained by subtraction, so every cost outside A lands here: 115500 total
            // minus 40000 for A gives 75500.
            BerechneSonstigeKosten();
            this.lblZusammenfassungKostenBNettoDaten.Text = (_gesamtKostenNetto - GibKostenANetto()).ToString("C0");
        }

        private void lblZusammenfassungKostenBBruttoDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            BerechneSonstigeKosten();
            // The same difference times (1 + _mwstSatz); A gross and B gross together equal the
            // total gross, apart from rounding in display.
            this.lblZusammenfassungKostenBBruttoDaten.Text = ((_gesamtKostenNetto - GibKostenANetto()) * (1 + _mwstSatz)).ToString("C0");
        }

        private void lblZusammenfassungKostenGesamtBruttoDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            BerechneSonstigeKosten();
            // Calls BerechneSonstigeKosten first so the gross total includes the site-setup and
            // engineering shares.
            this.lblZusammenfassungKostenGesamtBruttoDaten.Text = _gesamtKostenBrutto.ToString("C0");
        }
    }
}
