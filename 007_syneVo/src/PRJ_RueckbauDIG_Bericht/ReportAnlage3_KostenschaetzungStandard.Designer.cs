namespace PRJ_RueckbauDIG_Bericht
{
    public partial class ReportAnlage3_KostenschaetzungStandard : DevExpress.XtraReports.UI.XtraReport, IReportAnlage3_Kostenschaetzung
    {
        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            lblHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            xrLabel48 = new DevExpress.XtraReports.UI.XRLabel();
            pnlRBEntkernung = new DevExpress.XtraReports.UI.XRPanel();
            xrLabel26 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel12 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel17 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel18 = new DevExpress.XtraReports.UI.XRLabel();
            lblZulagenGebaeudeschadstoffeKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblEntkernungKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel27 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel19 = new DevExpress.XtraReports.UI.XRLabel();
            lblKostenRueckbauEntkernungDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel33 = new DevExpress.XtraReports.UI.XRLabel();
            lblAnlehnung = new DevExpress.XtraReports.UI.XRLabel();
            lblKostenschaetzungGebaeude = new DevExpress.XtraReports.UI.XRLabel();
            xrLine2 = new DevExpress.XtraReports.UI.XRLine();
            pnlESKEntkernt = new DevExpress.XtraReports.UI.XRPanel();
            lblEntsorgungProblemstoffeBemerkung = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel46 = new DevExpress.XtraReports.UI.XRLabel();
            lblEntsorgungProblemstoffeKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel43 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel41 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel40 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel39 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel38 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel37 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel36 = new DevExpress.XtraReports.UI.XRLabel();
            lblEntsorgungStahlMetalleBauabfallDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblEntsorgungStahlMetalleEinheitspreisDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblEntsorgungStahlMetalleKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel32 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel31 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel30 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel29 = new DevExpress.XtraReports.UI.XRLabel();
            lblEntsorgungHolzKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblEntsorgungHolzEinheitspreisDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblEntsorgungHolzBauabfallDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel25 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel24 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel23 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel22 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel21 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel20 = new DevExpress.XtraReports.UI.XRLabel();
            lblEntsorgungZiegelBauabfallDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblEntsorgungZiegelEinheitspreisDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblEntsorgungZiegelKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel16 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel15 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel14 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel13 = new DevExpress.XtraReports.UI.XRLabel();
            lblEntsorgungBetonKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblEntsorgungBetonEinheitspreisDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblEntsorgungBetonBauabfallDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel9 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel8 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            lblQuellenAngabe = new DevExpress.XtraReports.UI.XRLabel();
            lblOverlay = new DevExpress.XtraReports.UI.XRLabel();
            tblGebaeudetyp = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell6 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell7 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell8 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell9 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell10 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell12 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell13 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell14 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
            tcAuswahlMassivVor1918 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell16 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell17 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell18 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell19 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell20 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell21 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow8 = new DevExpress.XtraReports.UI.XRTableRow();
            tcAuswahlMassiv1918_1948 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell51 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell52 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell53 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell54 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell55 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell56 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow9 = new DevExpress.XtraReports.UI.XRTableRow();
            tcAuswahlMassivAb1949 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell58 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell59 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell60 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell61 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell62 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell63 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow7 = new DevExpress.XtraReports.UI.XRTableRow();
            tcAuswahlHolzFachwerk = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell44 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell45 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell46 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell47 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell48 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell49 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            tcAuswahlStahlbetonSkelett = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell37 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell38 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell39 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell40 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell41 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell42 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
            tcAuswahlMassivBeton = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell23 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell24 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell25 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell26 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell27 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell28 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow5 = new DevExpress.XtraReports.UI.XRTableRow();
            tcAuswahlStahlFachwerk = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell30 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell31 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell32 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell33 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell34 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell35 = new DevExpress.XtraReports.UI.XRTableCell();
            lblBasiswerte = new DevExpress.XtraReports.UI.XRLabel();
            lblESKEntkerntUeberschrift = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel10 = new DevExpress.XtraReports.UI.XRLabel();
            lblKostenEntsorgungRohbauDaten = new DevExpress.XtraReports.UI.XRLabel();
            pnlRBEntkernt = new DevExpress.XtraReports.UI.XRPanel();
            lblKostenRueckbauText = new DevExpress.XtraReports.UI.XRLabel();
            lblKostenRueckbauDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblGesamtvolumenSummeText = new DevExpress.XtraReports.UI.XRLabel();
            lblGesamtvolumenSummeDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblSummeUnten = new DevExpress.XtraReports.UI.XRLabel();
            lblSummeOben = new DevExpress.XtraReports.UI.XRLabel();
            lblMultiplikationUnten = new DevExpress.XtraReports.UI.XRLabel();
            lblMultiplikationOben = new DevExpress.XtraReports.UI.XRLabel();
            lblKostenBisGOKDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblKostenUnterGOKDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblEinheitskostenBisGOKDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblEinheitskostenUnterGOKDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblGesamtvolumenUnterGOKDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblGesamtvolumenBisGOKDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblKostenHeader = new DevExpress.XtraReports.UI.XRLabel();
            lblRueckbaukostenEntkerntUnterBOK = new DevExpress.XtraReports.UI.XRLabel();
            lblRueckbaukostenEntkerntBisBOK = new DevExpress.XtraReports.UI.XRLabel();
            lblEinheitskostenHeader = new DevExpress.XtraReports.UI.XRLabel();
            lblGesamtvolumenHeader = new DevExpress.XtraReports.UI.XRLabel();
            lblRBEntkerntUeberschrift = new DevExpress.XtraReports.UI.XRLabel();
            lblGOKErlaeuterung = new DevExpress.XtraReports.UI.XRLabel();
            lblAdresseHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            lblFusszeileLo = new DevExpress.XtraReports.UI.XRLabel();
            lblFusszeileLu = new DevExpress.XtraReports.UI.XRLabel();
            pbLandeswappen = new DevExpress.XtraReports.UI.XRPictureBox();
            xrPageInfoFusszeile = new DevExpress.XtraReports.UI.XRPageInfo();
            PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            lblFusszeileRo = new DevExpress.XtraReports.UI.XRLabel();
            PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            lblHeaderBetreffDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblHeaderWEDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblHeaderLiegenschaftDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblHeaderBetreffText = new DevExpress.XtraReports.UI.XRLabel();
            lblHeaderWEText = new DevExpress.XtraReports.UI.XRLabel();
            lblHeaderLiegenschaftText = new DevExpress.XtraReports.UI.XRLabel();
            lblHeaderBausubstanz = new DevExpress.XtraReports.UI.XRLabel();
            xrPictureBox1 = new DevExpress.XtraReports.UI.XRPictureBox();
            lblHochbauamtReportHeader = new DevExpress.XtraReports.UI.XRLabel();
            lblAdresseHochbauamtReportHeader = new DevExpress.XtraReports.UI.XRLabel();
            xrControlStyle1 = new DevExpress.XtraReports.UI.XRControlStyle();
            drESKEntkernung = new DevExpress.XtraReports.UI.DetailReportBand();
            dbESKEntkernung = new DevExpress.XtraReports.UI.DetailBand();
            lblESKEntkernungAbfallartDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblESKEntkernungAvvNrDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblESKEntkernungLfdNrDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblESKEntkernungBauabfallDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel34 = new DevExpress.XtraReports.UI.XRLabel();
            lblESKEntkernungEinheitskostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel52 = new DevExpress.XtraReports.UI.XRLabel();
            lblESKEntkernungKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLabel11 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel50 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel51 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel28 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel53 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel54 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel49 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel61 = new DevExpress.XtraReports.UI.XRLabel();
            GroupFooter1 = new DevExpress.XtraReports.UI.GroupFooterBand();
            lblESKEntkernungKostenSummeDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel55 = new DevExpress.XtraReports.UI.XRLabel();
            drESKGebaeudeschadstoffe = new DevExpress.XtraReports.UI.DetailReportBand();
            dbESKGebaeudeschadstoffe = new DevExpress.XtraReports.UI.DetailBand();
            lblESKGebaeudeschadstoffeLfdNrDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblESKGebaeudeschadstoffeAvvNrDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblESKGebaeudeschadstoffeAbfallartDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblESKGebaeudeschadstoffeBauabfallDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel44 = new DevExpress.XtraReports.UI.XRLabel();
            lblESKGebaeudeschadstoffeEinheitskostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel65 = new DevExpress.XtraReports.UI.XRLabel();
            lblESKGebaeudeschadstoffeKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            GroupHeader2 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLabel35 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel67 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel66 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel42 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel64 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel63 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel62 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel70 = new DevExpress.XtraReports.UI.XRLabel();
            GroupFooter2 = new DevExpress.XtraReports.UI.GroupFooterBand();
            lblESKGebaeudeschadstoffeKostenSummeDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel68 = new DevExpress.XtraReports.UI.XRLabel();
            drESKGefaehrlicheAbfaelle = new DevExpress.XtraReports.UI.DetailReportBand();
            dbESKGefaehrlicheAbfaelle = new DevExpress.XtraReports.UI.DetailBand();
            lblESKGefaehrlicheAbfaelleBauabfallDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblESKGefaehrlicheAbfaelleKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblESKGefaehrlicheAbfaelleEinheitskostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel58 = new DevExpress.XtraReports.UI.XRLabel();
            lblESKGefaehrlicheAbfaelleAbfallartDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblESKGefaehrlicheAbfaelleAvvNrDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblESKGefaehrlicheAbfaelleLfdNrDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel78 = new DevExpress.XtraReports.UI.XRLabel();
            GroupHeader3 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLabel56 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel76 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel77 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel57 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel79 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel80 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel75 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel73 = new DevExpress.XtraReports.UI.XRLabel();
            GroupFooter3 = new DevExpress.XtraReports.UI.GroupFooterBand();
            lblESKGefaehrlicheAbfaelleKostenSummeDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel81 = new DevExpress.XtraReports.UI.XRLabel();
            drRestVonHaupt = new DevExpress.XtraReports.UI.DetailReportBand();
            dbRestVonHaupt = new DevExpress.XtraReports.UI.DetailBand();
            pnlZusammenfassungKosten = new DevExpress.XtraReports.UI.XRPanel();
            xrLine4 = new DevExpress.XtraReports.UI.XRLine();
            lblZusammenfassungKostenGesamtBruttoDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel115 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel113 = new DevExpress.XtraReports.UI.XRLabel();
            lblZusammenfassungKostenBBruttoDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblZusammenfassungKostenBNettoDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblZusammenfassungKostenABruttoDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel106 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel105 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel104 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel103 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel102 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel101 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel96 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel98 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel99 = new DevExpress.XtraReports.UI.XRLabel();
            lblZusammenfassungKostenANettoDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel97 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel110 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel111 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel112 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel114 = new DevExpress.XtraReports.UI.XRLabel();
            xrLine3 = new DevExpress.XtraReports.UI.XRLine();
            xrLabel95 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel88 = new DevExpress.XtraReports.UI.XRLabel();
            pnlRBESKGesamt = new DevExpress.XtraReports.UI.XRPanel();
            lblRBESKGesamtKostenMwstKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel69 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel60 = new DevExpress.XtraReports.UI.XRLabel();
            lblRBESKGesamtKostenBruttoDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblRBESKGesamtKostenBruttoKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblRBESKGesamtKostenNettoDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblRBESKGesamtKostenNettoKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel89 = new DevExpress.XtraReports.UI.XRLabel();
            pnlRBSonstigeKosten = new DevExpress.XtraReports.UI.XRPanel();
            lblRBSonstigeKostenIngenieurleistungenKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblRBSonstigeKostenIngenieurleistungenDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel94 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel93 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel92 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel91 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel90 = new DevExpress.XtraReports.UI.XRLabel();
            lblRBSonstigeKostenRBUnterirdischKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblRBSonstigeKostenRBOberirdischKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel87 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel86 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel85 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel84 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel83 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel47 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel59 = new DevExpress.XtraReports.UI.XRLabel();
            lblRBSonstigeKostenBaustelleneinrichtungDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblRBSonstigeKostenSonderkostenKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblRBSonstigeKostenBaustelleneinrichtungKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel71 = new DevExpress.XtraReports.UI.XRLabel();
            lblRBSonstigeKostenKostenSummeDaten = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel82 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel45 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel72 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel74 = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)tblGebaeudetyp).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            // 
            // lblHochbauamt
            // 
            lblHochbauamt.CanGrow = false;
            lblHochbauamt.Dpi = 254F;
            lblHochbauamt.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(260F, 0F);
            lblHochbauamt.Name = "lblHochbauamt";
            lblHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblHochbauamt.SizeF = new System.Drawing.SizeF(800F, 120F);
            lblHochbauamt.StylePriority.UseFont = false;
            lblHochbauamt.StylePriority.UseTextAlignment = false;
            lblHochbauamt.Text = "LANDESBAUBEHÖRDE MUSTERSTADT";
            lblHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // TopMargin
            // 
            TopMargin.Dpi = 254F;
            TopMargin.HeightF = 99F;
            TopMargin.Name = "TopMargin";
            TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLine1
            // 
            xrLine1.Dpi = 254F;
            xrLine1.LineWidth = 3F;
            xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(100F, 0F);
            xrLine1.Name = "xrLine1";
            xrLine1.SizeF = new System.Drawing.SizeF(1726F, 10F);
            // 
            // BottomMargin
            // 
            BottomMargin.Dpi = 254F;
            BottomMargin.HeightF = 127F;
            BottomMargin.Name = "BottomMargin";
            BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel48, pnlRBEntkernung, lblAnlehnung, lblKostenschaetzungGebaeude, xrLine2 });
            Detail.Dpi = 254F;
            Detail.HeightF = 534F;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel48
            // 
            xrLabel48.BackColor = System.Drawing.Color.DarkGray;
            xrLabel48.Dpi = 254F;
            xrLabel48.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabel48.LocationFloat = new DevExpress.Utils.PointFloat(10F, 209F);
            xrLabel48.Name = "xrLabel48";
            xrLabel48.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel48.SizeF = new System.Drawing.SizeF(80F, 50F);
            xrLabel48.StylePriority.UseBackColor = false;
            xrLabel48.StylePriority.UseFont = false;
            xrLabel48.StylePriority.UseTextAlignment = false;
            xrLabel48.Text = "A1";
            xrLabel48.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // pnlRBEntkernung
            // 
            pnlRBEntkernung.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel26, xrLabel12, xrLabel17, xrLabel18, lblZulagenGebaeudeschadstoffeKostenDaten, lblEntkernungKostenDaten, xrLabel27, xrLabel19, lblKostenRueckbauEntkernungDaten, xrLabel33 });
            pnlRBEntkernung.Dpi = 254F;
            pnlRBEntkernung.LocationFloat = new DevExpress.Utils.PointFloat(100F, 209F);
            pnlRBEntkernung.Name = "pnlRBEntkernung";
            pnlRBEntkernung.SizeF = new System.Drawing.SizeF(1726F, 300F);
            // 
            // xrLabel26
            // 
            xrLabel26.Dpi = 254F;
            xrLabel26.Font = new DevExpress.Drawing.DXFont("Arial", 7F, DevExpress.Drawing.DXFontStyle.Italic);
            xrLabel26.LocationFloat = new DevExpress.Utils.PointFloat(900.0006F, 160.0001F);
            xrLabel26.Name = "xrLabel26";
            xrLabel26.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 10, 0, 0, 254F);
            xrLabel26.SizeF = new System.Drawing.SizeF(627.9995F, 49.99988F);
            xrLabel26.StylePriority.UseFont = false;
            xrLabel26.StylePriority.UsePadding = false;
            xrLabel26.StylePriority.UseTextAlignment = false;
            xrLabel26.Text = "Kosten aus \"Detaillierung im Bereich Entkernung\"";
            xrLabel26.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel12
            // 
            xrLabel12.BackColor = System.Drawing.Color.DarkGray;
            xrLabel12.Dpi = 254F;
            xrLabel12.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabel12.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabel12.Name = "xrLabel12";
            xrLabel12.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel12.SizeF = new System.Drawing.SizeF(1726F, 50F);
            xrLabel12.StylePriority.UseBackColor = false;
            xrLabel12.StylePriority.UseFont = false;
            xrLabel12.StylePriority.UseTextAlignment = false;
            xrLabel12.Text = "Entkernung Gebäude - (Material- und Lohnkosten)";
            xrLabel12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel17
            // 
            xrLabel17.Dpi = 254F;
            xrLabel17.LocationFloat = new DevExpress.Utils.PointFloat(0.3126424F, 160.0001F);
            xrLabel17.Name = "xrLabel17";
            xrLabel17.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel17.SizeF = new System.Drawing.SizeF(850F, 50F);
            xrLabel17.StylePriority.UseTextAlignment = false;
            xrLabel17.Text = "Zulagen Rückbaukosten für Gebäudeschadstoffe";
            xrLabel17.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel18
            // 
            xrLabel18.Dpi = 254F;
            xrLabel18.LocationFloat = new DevExpress.Utils.PointFloat(0F, 90F);
            xrLabel18.Name = "xrLabel18";
            xrLabel18.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel18.SizeF = new System.Drawing.SizeF(850F, 50F);
            xrLabel18.StylePriority.UseTextAlignment = false;
            xrLabel18.Text = "Entkernung des Gebäudes ( = Ausbau Gewerke)";
            xrLabel18.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblZulagenGebaeudeschadstoffeKostenDaten
            // 
            lblZulagenGebaeudeschadstoffeKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblZulagenGebaeudeschadstoffeKostenDaten.CanGrow = false;
            lblZulagenGebaeudeschadstoffeKostenDaten.Dpi = 254F;
            lblZulagenGebaeudeschadstoffeKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1528F, 160F);
            lblZulagenGebaeudeschadstoffeKostenDaten.Name = "lblZulagenGebaeudeschadstoffeKostenDaten";
            lblZulagenGebaeudeschadstoffeKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            lblZulagenGebaeudeschadstoffeKostenDaten.SizeF = new System.Drawing.SizeF(198F, 50F);
            lblZulagenGebaeudeschadstoffeKostenDaten.StylePriority.UseBorders = false;
            lblZulagenGebaeudeschadstoffeKostenDaten.StylePriority.UsePadding = false;
            lblZulagenGebaeudeschadstoffeKostenDaten.StylePriority.UseTextAlignment = false;
            lblZulagenGebaeudeschadstoffeKostenDaten.Text = "0 €";
            lblZulagenGebaeudeschadstoffeKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntkernungKostenDaten
            // 
            lblEntkernungKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblEntkernungKostenDaten.CanGrow = false;
            lblEntkernungKostenDaten.Dpi = 254F;
            lblEntkernungKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1528F, 90F);
            lblEntkernungKostenDaten.Name = "lblEntkernungKostenDaten";
            lblEntkernungKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            lblEntkernungKostenDaten.SizeF = new System.Drawing.SizeF(198F, 50F);
            lblEntkernungKostenDaten.StylePriority.UseBorders = false;
            lblEntkernungKostenDaten.StylePriority.UsePadding = false;
            lblEntkernungKostenDaten.StylePriority.UseTextAlignment = false;
            lblEntkernungKostenDaten.Text = "0 €";
            lblEntkernungKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel27
            // 
            xrLabel27.Dpi = 254F;
            xrLabel27.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            xrLabel27.LocationFloat = new DevExpress.Utils.PointFloat(1528F, 50.00018F);
            xrLabel27.Name = "xrLabel27";
            xrLabel27.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel27.SizeF = new System.Drawing.SizeF(198F, 40F);
            xrLabel27.StylePriority.UseFont = false;
            xrLabel27.StylePriority.UseTextAlignment = false;
            xrLabel27.Text = "Kosten [€]";
            xrLabel27.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel19
            // 
            xrLabel19.Dpi = 254F;
            xrLabel19.Font = new DevExpress.Drawing.DXFont("Arial", 7F, DevExpress.Drawing.DXFontStyle.Italic);
            xrLabel19.LocationFloat = new DevExpress.Utils.PointFloat(900.0006F, 90F);
            xrLabel19.Name = "xrLabel19";
            xrLabel19.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 10, 0, 0, 254F);
            xrLabel19.SizeF = new System.Drawing.SizeF(627.9995F, 49.99988F);
            xrLabel19.StylePriority.UseFont = false;
            xrLabel19.StylePriority.UsePadding = false;
            xrLabel19.StylePriority.UseTextAlignment = false;
            xrLabel19.Text = "Kosten aus \"Detaillierung im Bereich Entkernung\"";
            xrLabel19.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblKostenRueckbauEntkernungDaten
            // 
            lblKostenRueckbauEntkernungDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblKostenRueckbauEntkernungDaten.CanGrow = false;
            lblKostenRueckbauEntkernungDaten.Dpi = 254F;
            lblKostenRueckbauEntkernungDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            lblKostenRueckbauEntkernungDaten.LocationFloat = new DevExpress.Utils.PointFloat(1528F, 238.8333F);
            lblKostenRueckbauEntkernungDaten.Name = "lblKostenRueckbauEntkernungDaten";
            lblKostenRueckbauEntkernungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            lblKostenRueckbauEntkernungDaten.SizeF = new System.Drawing.SizeF(198F, 50F);
            lblKostenRueckbauEntkernungDaten.StylePriority.UseBorders = false;
            lblKostenRueckbauEntkernungDaten.StylePriority.UseFont = false;
            lblKostenRueckbauEntkernungDaten.StylePriority.UsePadding = false;
            lblKostenRueckbauEntkernungDaten.StylePriority.UseTextAlignment = false;
            lblKostenRueckbauEntkernungDaten.Text = "0 €";
            lblKostenRueckbauEntkernungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            lblKostenRueckbauEntkernungDaten.BeforePrint += lblKostenRueckbauEntkernungDaten_BeforePrint;
            // 
            // xrLabel33
            // 
            xrLabel33.Dpi = 254F;
            xrLabel33.LocationFloat = new DevExpress.Utils.PointFloat(774.3668F, 238.8333F);
            xrLabel33.Name = "xrLabel33";
            xrLabel33.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 29, 0, 0, 254F);
            xrLabel33.SizeF = new System.Drawing.SizeF(727.8834F, 50F);
            xrLabel33.StylePriority.UsePadding = false;
            xrLabel33.StylePriority.UseTextAlignment = false;
            xrLabel33.Text = "Kosten Rückbau - Entkernung - [€]";
            xrLabel33.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblAnlehnung
            // 
            lblAnlehnung.Dpi = 254F;
            lblAnlehnung.Font = new DevExpress.Drawing.DXFont("Arial", 7F, DevExpress.Drawing.DXFontStyle.Bold | DevExpress.Drawing.DXFontStyle.Italic);
            lblAnlehnung.LocationFloat = new DevExpress.Utils.PointFloat(828F, 114F);
            lblAnlehnung.Name = "lblAnlehnung";
            lblAnlehnung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblAnlehnung.SizeF = new System.Drawing.SizeF(998F, 35F);
            lblAnlehnung.StylePriority.UseFont = false;
            lblAnlehnung.Text = "In Anlehnung an Anhang 2.1.5 und 2.2.5 Arbeitshilfe Recycling \"Kostenermittlung\"";
            // 
            // lblKostenschaetzungGebaeude
            // 
            lblKostenschaetzungGebaeude.Dpi = 254F;
            lblKostenschaetzungGebaeude.Font = new DevExpress.Drawing.DXFont("Arial", 11F, DevExpress.Drawing.DXFontStyle.Bold);
            lblKostenschaetzungGebaeude.LocationFloat = new DevExpress.Utils.PointFloat(100F, 59F);
            lblKostenschaetzungGebaeude.Name = "lblKostenschaetzungGebaeude";
            lblKostenschaetzungGebaeude.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblKostenschaetzungGebaeude.SizeF = new System.Drawing.SizeF(1100F, 55F);
            lblKostenschaetzungGebaeude.StylePriority.UseFont = false;
            lblKostenschaetzungGebaeude.Text = "KOSTENSCHÄTZUNG - Gebäude Nr. {0} -";
            // 
            // xrLine2
            // 
            xrLine2.Dpi = 254F;
            xrLine2.LineWidth = 3F;
            xrLine2.LocationFloat = new DevExpress.Utils.PointFloat(100F, 0F);
            xrLine2.Name = "xrLine2";
            xrLine2.SizeF = new System.Drawing.SizeF(1726F, 10F);
            // 
            // pnlESKEntkernt
            // 
            pnlESKEntkernt.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { lblEntsorgungProblemstoffeBemerkung, xrLabel46, lblEntsorgungProblemstoffeKostenDaten, xrLabel43, xrLabel41, xrLabel40, xrLabel39, xrLabel38, xrLabel37, xrLabel36, lblEntsorgungStahlMetalleBauabfallDaten, lblEntsorgungStahlMetalleEinheitspreisDaten, lblEntsorgungStahlMetalleKostenDaten, xrLabel32, xrLabel31, xrLabel30, xrLabel29, lblEntsorgungHolzKostenDaten, lblEntsorgungHolzEinheitspreisDaten, lblEntsorgungHolzBauabfallDaten, xrLabel25, xrLabel24, xrLabel23, xrLabel22, xrLabel21, xrLabel20, lblEntsorgungZiegelBauabfallDaten, lblEntsorgungZiegelEinheitspreisDaten, lblEntsorgungZiegelKostenDaten, xrLabel16, xrLabel15, xrLabel14, xrLabel13, lblEntsorgungBetonKostenDaten, lblEntsorgungBetonEinheitspreisDaten, lblEntsorgungBetonBauabfallDaten, xrLabel9, xrLabel8, xrLabel7, xrLabel6, xrLabel5, xrLabel4, xrLabel3, xrLabel2, lblQuellenAngabe, lblOverlay, tblGebaeudetyp, lblBasiswerte, lblESKEntkerntUeberschrift, xrLabel1, xrLabel10, lblKostenEntsorgungRohbauDaten });
            pnlESKEntkernt.Dpi = 254F;
            pnlESKEntkernt.LocationFloat = new DevExpress.Utils.PointFloat(100F, 962F);
            pnlESKEntkernt.Name = "pnlESKEntkernt";
            pnlESKEntkernt.SizeF = new System.Drawing.SizeF(1726F, 1242F);
            // 
            // lblEntsorgungProblemstoffeBemerkung
            // 
            lblEntsorgungProblemstoffeBemerkung.CanGrow = false;
            lblEntsorgungProblemstoffeBemerkung.Dpi = 254F;
            lblEntsorgungProblemstoffeBemerkung.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            lblEntsorgungProblemstoffeBemerkung.LocationFloat = new DevExpress.Utils.PointFloat(238.0604F, 1077F);
            lblEntsorgungProblemstoffeBemerkung.Name = "lblEntsorgungProblemstoffeBemerkung";
            lblEntsorgungProblemstoffeBemerkung.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            lblEntsorgungProblemstoffeBemerkung.SizeF = new System.Drawing.SizeF(662.2521F, 90.00024F);
            lblEntsorgungProblemstoffeBemerkung.StylePriority.UseFont = false;
            lblEntsorgungProblemstoffeBemerkung.StylePriority.UsePadding = false;
            lblEntsorgungProblemstoffeBemerkung.StylePriority.UseTextAlignment = false;
            lblEntsorgungProblemstoffeBemerkung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel46
            // 
            xrLabel46.Dpi = 254F;
            xrLabel46.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            xrLabel46.LocationFloat = new DevExpress.Utils.PointFloat(237.7484F, 1027F);
            xrLabel46.Multiline = true;
            xrLabel46.Name = "xrLabel46";
            xrLabel46.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            xrLabel46.SizeF = new System.Drawing.SizeF(662.2521F, 49.99988F);
            xrLabel46.StylePriority.UseFont = false;
            xrLabel46.StylePriority.UsePadding = false;
            xrLabel46.StylePriority.UseTextAlignment = false;
            xrLabel46.Text = "Entsorgung Problemstoffe im Rohbau ";
            xrLabel46.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblEntsorgungProblemstoffeKostenDaten
            // 
            lblEntsorgungProblemstoffeKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblEntsorgungProblemstoffeKostenDaten.Dpi = 254F;
            lblEntsorgungProblemstoffeKostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            lblEntsorgungProblemstoffeKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1501F, 1027F);
            lblEntsorgungProblemstoffeKostenDaten.Name = "lblEntsorgungProblemstoffeKostenDaten";
            lblEntsorgungProblemstoffeKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            lblEntsorgungProblemstoffeKostenDaten.SizeF = new System.Drawing.SizeF(224F, 50F);
            lblEntsorgungProblemstoffeKostenDaten.StylePriority.UseBorders = false;
            lblEntsorgungProblemstoffeKostenDaten.StylePriority.UseFont = false;
            lblEntsorgungProblemstoffeKostenDaten.StylePriority.UsePadding = false;
            lblEntsorgungProblemstoffeKostenDaten.StylePriority.UseTextAlignment = false;
            lblEntsorgungProblemstoffeKostenDaten.Text = "0 €";
            lblEntsorgungProblemstoffeKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel43
            // 
            xrLabel43.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrLabel43.Dpi = 254F;
            xrLabel43.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            xrLabel43.LocationFloat = new DevExpress.Utils.PointFloat(1201F, 1027F);
            xrLabel43.Name = "xrLabel43";
            xrLabel43.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            xrLabel43.SizeF = new System.Drawing.SizeF(224F, 50F);
            xrLabel43.StylePriority.UseBorders = false;
            xrLabel43.StylePriority.UseFont = false;
            xrLabel43.StylePriority.UsePadding = false;
            xrLabel43.StylePriority.UseTextAlignment = false;
            xrLabel43.Text = "pauschal";
            xrLabel43.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel41
            // 
            xrLabel41.Dpi = 254F;
            xrLabel41.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            xrLabel41.LocationFloat = new DevExpress.Utils.PointFloat(1425F, 1027F);
            xrLabel41.Name = "xrLabel41";
            xrLabel41.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            xrLabel41.SizeF = new System.Drawing.SizeF(75F, 50F);
            xrLabel41.StylePriority.UseFont = false;
            xrLabel41.StylePriority.UsePadding = false;
            xrLabel41.StylePriority.UseTextAlignment = false;
            xrLabel41.Text = "=";
            xrLabel41.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel40
            // 
            xrLabel40.Dpi = 254F;
            xrLabel40.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            xrLabel40.LocationFloat = new DevExpress.Utils.PointFloat(96.31261F, 1027F);
            xrLabel40.Name = "xrLabel40";
            xrLabel40.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            xrLabel40.SizeF = new System.Drawing.SizeF(139.9999F, 50F);
            xrLabel40.StylePriority.UseFont = false;
            xrLabel40.StylePriority.UsePadding = false;
            xrLabel40.StylePriority.UseTextAlignment = false;
            xrLabel40.Text = "170107";
            xrLabel40.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel39
            // 
            xrLabel39.Dpi = 254F;
            xrLabel39.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            xrLabel39.LocationFloat = new DevExpress.Utils.PointFloat(0.31F, 1027F);
            xrLabel39.Name = "xrLabel39";
            xrLabel39.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            xrLabel39.SizeF = new System.Drawing.SizeF(96F, 50F);
            xrLabel39.StylePriority.UseFont = false;
            xrLabel39.StylePriority.UsePadding = false;
            xrLabel39.StylePriority.UseTextAlignment = false;
            xrLabel39.Text = "5";
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
            InitializeComponentPart5();
            InitializeComponentPart6();
            InitializeComponentPart7();
        }

        #endregion
    }
}
