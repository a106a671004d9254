namespace PRJ_RueckbauDIG_Bericht
{
    partial class ReportAnlage3_KostenschaetzungSondergebaeude
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.pnlRBESKGesamt = new DevExpress.XtraReports.UI.XRPanel();
            this.lblRBESKGesamtKostenMwstKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel69 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel60 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRBESKGesamtKostenBruttoDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRBESKGesamtKostenBruttoKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRBESKGesamtKostenNettoDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRBESKGesamtKostenNettoKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel89 = new DevExpress.XtraReports.UI.XRLabel();
            this.pnlRBSonstigeKosten = new DevExpress.XtraReports.UI.XRPanel();
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRBSonstigeKostenIngenieurleistungenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel94 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel93 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel92 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel91 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel90 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRBSonstigeKostenRBOberirdischKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel87 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel86 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel85 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel84 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel83 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel47 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel59 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRBSonstigeKostenBaustelleneinrichtungDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRBSonstigeKostenSonderkostenKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel71 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRBSonstigeKostenKostenSummeDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel82 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel45 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel72 = new DevExpress.XtraReports.UI.XRLabel();
            this.pnlESKEntkernt = new DevExpress.XtraReports.UI.XRPanel();
            this.xrLabel17 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel11 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungRestabfallKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungRestabfallEinheitspreisDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungRestabfallBauabfallDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel46 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungProblemstoffeKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel43 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel41 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel36 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungStahlMetalleBauabfallDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungStahlMetalleEinheitspreisDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungStahlMetalleKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel32 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel31 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel30 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel29 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungHolzKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungHolzEinheitspreisDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungHolzBauabfallDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel25 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel20 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungZiegelBauabfallDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungZiegelEinheitspreisDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungZiegelKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel16 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel15 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel14 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel13 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungBetonKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungBetonEinheitspreisDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEntsorgungBetonBauabfallDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel9 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblQuellenAngabe = new DevExpress.XtraReports.UI.XRLabel();
            this.tblGebaeudetyp = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell12 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell13 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell14 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
            this.tcAuswahlMassivVor1918 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell16 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell17 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell18 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell19 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell20 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell21 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow8 = new DevExpress.XtraReports.UI.XRTableRow();
            this.tcAuswahlMassiv1918_1948 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell51 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell52 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell53 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell54 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell55 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell56 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow9 = new DevExpress.XtraReports.UI.XRTableRow();
            this.tcAuswahlMassivAb1949 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell58 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell59 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell60 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell61 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell62 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell63 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow7 = new DevExpress.XtraReports.UI.XRTableRow();
            this.tcAuswahlHolzFachwerk = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell44 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell45 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell46 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell47 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell48 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell49 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            this.tcAuswahlStahlbetonSkelett = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell37 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell38 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell39 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell40 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell41 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell42 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
            this.tcAuswahlMassivBeton = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell23 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell24 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell25 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell26 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell27 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell28 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow5 = new DevExpress.XtraReports.UI.XRTableRow();
            this.tcAuswahlStahlFachwerk = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell30 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell31 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell32 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell33 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell34 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell35 = new DevExpress.XtraReports.UI.XRTableCell();
            this.lblBasiswerte = new DevExpress.XtraReports.UI.XRLabel();
            this.lblESKEntkerntUeberschrift = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel12 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblKostenEntsorgungRohbauDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.pnlRBEntkernt = new DevExpress.XtraReports.UI.XRPanel();
            this.lblGesamtvolumenSummeDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblKostenRueckbauText = new DevExpress.XtraReports.UI.XRLabel();
            this.lblKostenRueckbauDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblSonstigeRBKostenSummeText = new DevExpress.XtraReports.UI.XRLabel();
            this.lblSonstigeRBKostenSummeDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblSummeUnten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblSummeOben = new DevExpress.XtraReports.UI.XRLabel();
            this.lblMultiplikationUnten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblMultiplikationOben = new DevExpress.XtraReports.UI.XRLabel();
            this.lblKostenBisGOKDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblKostenUnterGOKDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEinheitskostenBisGOKDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEinheitskostenUnterGOKDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGesamtvolumenUnterGOKDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGesamtvolumenBisGOKDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblKostenHeader = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRueckbaukostenEntkerntUnterBOK = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRueckbaukostenEntkerntBisBOK = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEinheitskostenHeader = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGesamtvolumenHeader = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRBEntkerntUeberschrift = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGOKErlaeuterung = new DevExpress.XtraReports.UI.XRLabel();
            this.lblAnlehnung = new DevExpress.XtraReports.UI.XRLabel();
            this.lblKostenschaetzungGebaeude = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine2 = new DevExpress.XtraReports.UI.XRLine();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.lblFusszeileLu = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFusszeileLo = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            this.xrPageInfoFusszeile = new DevExpress.XtraReports.UI.XRPageInfo();
            this.lblFusszeileRo = new DevExpress.XtraReports.UI.XRLabel();
            this.lblAdresseHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            this.pbLandeswappen = new DevExpress.XtraReports.UI.XRPictureBox();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.xrPictureBox1 = new DevExpress.XtraReports.UI.XRPictureBox();
            this.xrLabel8 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblHeaderLiegenschaftDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblHeaderWEDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblHeaderBetreffDaten = new DevExpress.XtraReports.UI.XRLabel();
            this.lblHeaderBetreffText = new DevExpress.XtraReports.UI.XRLabel();
            this.lblHeaderBausubstanz = new DevExpress.XtraReports.UI.XRLabel();
            this.lblHeaderLiegenschaftText = new DevExpress.XtraReports.UI.XRLabel();
            this.lblHeaderWEText = new DevExpress.XtraReports.UI.XRLabel();
            this.lblHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            ((System.ComponentModel.ISupportInitialize)(this.tblGebaeudetyp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.pnlRBESKGesamt,
            this.pnlRBSonstigeKosten,
            this.pnlESKEntkernt,
            this.pnlRBEntkernt,
            this.lblAnlehnung,
            this.lblKostenschaetzungGebaeude,
            this.xrLine2});
            this.Detail.Dpi = 254F;
            this.Detail.HeightF = 2825F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // pnlRBESKGesamt
            // 
            this.pnlRBESKGesamt.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblRBESKGesamtKostenMwstKostenDaten,
            this.xrLabel69,
            this.xrLabel60,
            this.lblRBESKGesamtKostenBruttoDaten,
            this.lblRBESKGesamtKostenBruttoKostenDaten,
            this.lblRBESKGesamtKostenNettoDaten,
            this.lblRBESKGesamtKostenNettoKostenDaten,
            this.xrLabel89});
            this.pnlRBESKGesamt.Dpi = 254F;
            this.pnlRBESKGesamt.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2480F);
            this.pnlRBESKGesamt.Name = "pnlRBESKGesamt";
            this.pnlRBESKGesamt.SizeF = new System.Drawing.SizeF(1727F, 320F);
            // 
            // lblRBESKGesamtKostenMwstKostenDaten
            // 
            this.lblRBESKGesamtKostenMwstKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblRBESKGesamtKostenMwstKostenDaten.CanGrow = false;
            this.lblRBESKGesamtKostenMwstKostenDaten.Dpi = 254F;
            this.lblRBESKGesamtKostenMwstKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1507.18F, 159.9999F);
            this.lblRBESKGesamtKostenMwstKostenDaten.Name = "lblRBESKGesamtKostenMwstKostenDaten";
            this.lblRBESKGesamtKostenMwstKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblRBESKGesamtKostenMwstKostenDaten.SizeF = new System.Drawing.SizeF(218.1311F, 50.00024F);
            this.lblRBESKGesamtKostenMwstKostenDaten.StylePriority.UseBorders = false;
            this.lblRBESKGesamtKostenMwstKostenDaten.StylePriority.UsePadding = false;
            this.lblRBESKGesamtKostenMwstKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblRBESKGesamtKostenMwstKostenDaten.Text = "0 €";
            this.lblRBESKGesamtKostenMwstKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.lblRBESKGesamtKostenMwstKostenDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblRBESKGesamtKostenMwstKostenDaten_BeforePrint);
            // 
            // xrLabel69
            // 
            this.xrLabel69.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel69.Dpi = 254F;
            this.xrLabel69.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel69.LocationFloat = new DevExpress.Utils.PointFloat(237.7484F, 159.9999F);
            this.xrLabel69.Name = "xrLabel69";
            this.xrLabel69.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 30, 0, 0, 254F);
            this.xrLabel69.SizeF = new System.Drawing.SizeF(1264.813F, 50F);
            this.xrLabel69.StylePriority.UseBorders = false;
            this.xrLabel69.StylePriority.UseFont = false;
            this.xrLabel69.StylePriority.UsePadding = false;
            this.xrLabel69.StylePriority.UseTextAlignment = false;
            this.xrLabel69.Text = "19 % MwSt";
            this.xrLabel69.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel60
            // 
            this.xrLabel60.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel60.Dpi = 254F;
            this.xrLabel60.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrLabel60.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrLabel60.Name = "xrLabel60";
            this.xrLabel60.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel60.SizeF = new System.Drawing.SizeF(1727F, 50F);
            this.xrLabel60.StylePriority.UseBackColor = false;
            this.xrLabel60.StylePriority.UseFont = false;
            this.xrLabel60.StylePriority.UseTextAlignment = false;
            this.xrLabel60.Text = "Rückbau und Entsorgung gesamtes Gebäude";
            this.xrLabel60.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblRBESKGesamtKostenBruttoDaten
            // 
            this.lblRBESKGesamtKostenBruttoDaten.Dpi = 254F;
            this.lblRBESKGesamtKostenBruttoDaten.LocationFloat = new DevExpress.Utils.PointFloat(236.94F, 240F);
            this.lblRBESKGesamtKostenBruttoDaten.Name = "lblRBESKGesamtKostenBruttoDaten";
            this.lblRBESKGesamtKostenBruttoDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 29, 0, 0, 254F);
            this.lblRBESKGesamtKostenBruttoDaten.SizeF = new System.Drawing.SizeF(1265.312F, 50.00049F);
            this.lblRBESKGesamtKostenBruttoDaten.StylePriority.UsePadding = false;
            this.lblRBESKGesamtKostenBruttoDaten.StylePriority.UseTextAlignment = false;
            this.lblRBESKGesamtKostenBruttoDaten.Text = "Kosten Rückbau einschl. Entsorgung und Sonstige Kosten - Gebäude {0} -  brutto [€]" +
    "";
            this.lblRBESKGesamtKostenBruttoDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblRBESKGesamtKostenBruttoKostenDaten
            // 
            this.lblRBESKGesamtKostenBruttoKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblRBESKGesamtKostenBruttoKostenDaten.CanGrow = false;
            this.lblRBESKGesamtKostenBruttoKostenDaten.Dpi = 254F;
            this.lblRBESKGesamtKostenBruttoKostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblRBESKGesamtKostenBruttoKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1506.37F, 240F);
            this.lblRBESKGesamtKostenBruttoKostenDaten.Name = "lblRBESKGesamtKostenBruttoKostenDaten";
            this.lblRBESKGesamtKostenBruttoKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblRBESKGesamtKostenBruttoKostenDaten.SizeF = new System.Drawing.SizeF(218.941F, 50.00049F);
            this.lblRBESKGesamtKostenBruttoKostenDaten.StylePriority.UseBorders = false;
            this.lblRBESKGesamtKostenBruttoKostenDaten.StylePriority.UseFont = false;
            this.lblRBESKGesamtKostenBruttoKostenDaten.StylePriority.UsePadding = false;
            this.lblRBESKGesamtKostenBruttoKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblRBESKGesamtKostenBruttoKostenDaten.Text = "0 €";
            this.lblRBESKGesamtKostenBruttoKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.lblRBESKGesamtKostenBruttoKostenDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblRBESKGesamtKostenBruttoKostenDaten_BeforePrint);
            // 
            // lblRBESKGesamtKostenNettoDaten
            // 
            this.lblRBESKGesamtKostenNettoDaten.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.lblRBESKGesamtKostenNettoDaten.Dpi = 254F;
            this.lblRBESKGesamtKostenNettoDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblRBESKGesamtKostenNettoDaten.LocationFloat = new DevExpress.Utils.PointFloat(236.9371F, 90.43799F);
            this.lblRBESKGesamtKostenNettoDaten.Name = "lblRBESKGesamtKostenNettoDaten";
            this.lblRBESKGesamtKostenNettoDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 30, 0, 0, 254F);
            this.lblRBESKGesamtKostenNettoDaten.SizeF = new System.Drawing.SizeF(1264.813F, 50F);
            this.lblRBESKGesamtKostenNettoDaten.StylePriority.UseBorders = false;
            this.lblRBESKGesamtKostenNettoDaten.StylePriority.UseFont = false;
            this.lblRBESKGesamtKostenNettoDaten.StylePriority.UsePadding = false;
            this.lblRBESKGesamtKostenNettoDaten.StylePriority.UseTextAlignment = false;
            this.lblRBESKGesamtKostenNettoDaten.Text = "Kosten Rückbau einschl. Entsorgung und Sonstige Kosten - Gebäude {0} -  netto [€]";
            this.lblRBESKGesamtKostenNettoDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblRBESKGesamtKostenNettoKostenDaten
            // 
            this.lblRBESKGesamtKostenNettoKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblRBESKGesamtKostenNettoKostenDaten.CanGrow = false;
            this.lblRBESKGesamtKostenNettoKostenDaten.Dpi = 254F;
            this.lblRBESKGesamtKostenNettoKostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblRBESKGesamtKostenNettoKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1506.371F, 90.43799F);
            this.lblRBESKGesamtKostenNettoKostenDaten.Name = "lblRBESKGesamtKostenNettoKostenDaten";
            this.lblRBESKGesamtKostenNettoKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblRBESKGesamtKostenNettoKostenDaten.SizeF = new System.Drawing.SizeF(218.9401F, 50F);
            this.lblRBESKGesamtKostenNettoKostenDaten.StylePriority.UseBorders = false;
            this.lblRBESKGesamtKostenNettoKostenDaten.StylePriority.UseFont = false;
            this.lblRBESKGesamtKostenNettoKostenDaten.StylePriority.UsePadding = false;
            this.lblRBESKGesamtKostenNettoKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblRBESKGesamtKostenNettoKostenDaten.Text = "0 €";
            this.lblRBESKGesamtKostenNettoKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.lblRBESKGesamtKostenNettoKostenDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblRBESKGesamtKostenNettoKostenDaten_BeforePrint);
            // 
            // xrLabel89
            // 
            this.xrLabel89.Dpi = 254F;
            this.xrLabel89.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel89.LocationFloat = new DevExpress.Utils.PointFloat(1506.371F, 50.00006F);
            this.xrLabel89.Name = "xrLabel89";
            this.xrLabel89.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel89.SizeF = new System.Drawing.SizeF(218.9401F, 40.43799F);
            this.xrLabel89.StylePriority.UseFont = false;
            this.xrLabel89.StylePriority.UseTextAlignment = false;
            this.xrLabel89.Text = "Kosten [€]";
            this.xrLabel89.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // pnlRBSonstigeKosten
            // 
            this.pnlRBSonstigeKosten.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten,
            this.lblRBSonstigeKostenIngenieurleistungenDaten,
            this.xrLabel94,
            this.xrLabel93,
            this.xrLabel92,
            this.xrLabel91,
            this.xrLabel90,
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten,
            this.lblRBSonstigeKostenRBOberirdischKostenDaten,
            this.xrLabel87,
            this.xrLabel86,
            this.xrLabel85,
            this.xrLabel84,
            this.xrLabel83,
            this.xrLabel47,
            this.xrLabel59,
            this.lblRBSonstigeKostenBaustelleneinrichtungDaten,
            this.lblRBSonstigeKostenSonderkostenKostenDaten,
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten,
            this.xrLabel71,
            this.lblRBSonstigeKostenKostenSummeDaten,
            this.xrLabel82,
            this.xrLabel45,
            this.xrLabel72});
            this.pnlRBSonstigeKosten.Dpi = 254F;
            this.pnlRBSonstigeKosten.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1945F);
            this.pnlRBSonstigeKosten.Name = "pnlRBSonstigeKosten";
            this.pnlRBSonstigeKosten.SizeF = new System.Drawing.SizeF(1727F, 515F);
            // 
            // lblRBSonstigeKostenIngenieurleistungenKostenDaten
            // 
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.CanGrow = false;
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.Dpi = 254F;
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1502.31F, 369.9996F);
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.Name = "lblRBSonstigeKostenIngenieurleistungenKostenDaten";
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.SizeF = new System.Drawing.SizeF(222.9998F, 49.99997F);
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.StylePriority.UseBorders = false;
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.StylePriority.UsePadding = false;
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.Text = "0 €";
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblRBSonstigeKostenIngenieurleistungenKostenDaten_BeforePrint);
            // 
            // lblRBSonstigeKostenIngenieurleistungenDaten
            // 
            this.lblRBSonstigeKostenIngenieurleistungenDaten.Dpi = 254F;
            this.lblRBSonstigeKostenIngenieurleistungenDaten.LocationFloat = new DevExpress.Utils.PointFloat(2.06F, 370F);
            this.lblRBSonstigeKostenIngenieurleistungenDaten.Name = "lblRBSonstigeKostenIngenieurleistungenDaten";
            this.lblRBSonstigeKostenIngenieurleistungenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblRBSonstigeKostenIngenieurleistungenDaten.SizeF = new System.Drawing.SizeF(1122.564F, 49.99976F);
            this.lblRBSonstigeKostenIngenieurleistungenDaten.StylePriority.UseTextAlignment = false;
            this.lblRBSonstigeKostenIngenieurleistungenDaten.Text = "Ingenieurleistungen / Gutachter ({0:P0} der Baukosten)";
            this.lblRBSonstigeKostenIngenieurleistungenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel94
            // 
            this.xrLabel94.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel94.Dpi = 254F;
            this.xrLabel94.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel94.LocationFloat = new DevExpress.Utils.PointFloat(1201.75F, 369.9995F);
            this.xrLabel94.Name = "xrLabel94";
            this.xrLabel94.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel94.SizeF = new System.Drawing.SizeF(224.2502F, 50F);
            this.xrLabel94.StylePriority.UseBorders = false;
            this.xrLabel94.StylePriority.UseFont = false;
            this.xrLabel94.StylePriority.UsePadding = false;
            this.xrLabel94.StylePriority.UseTextAlignment = false;
            this.xrLabel94.Text = "pauschal";
            this.xrLabel94.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel93
            // 
            this.xrLabel93.Dpi = 254F;
            this.xrLabel93.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel93.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 369.9995F);
            this.xrLabel93.Name = "xrLabel93";
            this.xrLabel93.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel93.SizeF = new System.Drawing.SizeF(73.74951F, 50F);
            this.xrLabel93.StylePriority.UseFont = false;
            this.xrLabel93.StylePriority.UsePadding = false;
            this.xrLabel93.StylePriority.UseTextAlignment = false;
            this.xrLabel93.Text = "=";
            this.xrLabel93.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel92
            // 
            this.xrLabel92.Dpi = 254F;
            this.xrLabel92.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel92.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 300F);
            this.xrLabel92.Name = "xrLabel92";
            this.xrLabel92.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel92.SizeF = new System.Drawing.SizeF(71.99951F, 50F);
            this.xrLabel92.StylePriority.UseFont = false;
            this.xrLabel92.StylePriority.UsePadding = false;
            this.xrLabel92.StylePriority.UseTextAlignment = false;
            this.xrLabel92.Text = "=";
            this.xrLabel92.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel91
            // 
            this.xrLabel91.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel91.Dpi = 254F;
            this.xrLabel91.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel91.LocationFloat = new DevExpress.Utils.PointFloat(1202F, 300F);
            this.xrLabel91.Name = "xrLabel91";
            this.xrLabel91.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel91.SizeF = new System.Drawing.SizeF(224.0002F, 50F);
            this.xrLabel91.StylePriority.UseBorders = false;
            this.xrLabel91.StylePriority.UseFont = false;
            this.xrLabel91.StylePriority.UsePadding = false;
            this.xrLabel91.StylePriority.UseTextAlignment = false;
            this.xrLabel91.Text = "pauschal";
            this.xrLabel91.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel90
            // 
            this.xrLabel90.Dpi = 254F;
            this.xrLabel90.LocationFloat = new DevExpress.Utils.PointFloat(0.31F, 300F);
            this.xrLabel90.Name = "xrLabel90";
            this.xrLabel90.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel90.SizeF = new System.Drawing.SizeF(1123.691F, 50F);
            this.xrLabel90.StylePriority.UseTextAlignment = false;
            this.xrLabel90.Text = "Rückbau unterirdische tech. Anlagen (z.B. Erdtanks)";
            this.xrLabel90.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblRBSonstigeKostenRBUnterirdischKostenDaten
            // 
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.CanGrow = false;
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.Dpi = 254F;
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1502.31F, 299.9999F);
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.Name = "lblRBSonstigeKostenRBUnterirdischKostenDaten";
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.SizeF = new System.Drawing.SizeF(223F, 50F);
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.StylePriority.UseBorders = false;
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.StylePriority.UsePadding = false;
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.Text = "0 €";
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblRBSonstigeKostenRBOberirdischKostenDaten
            // 
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.CanGrow = false;
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.Dpi = 254F;
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1502.31F, 229.9998F);
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.Name = "lblRBSonstigeKostenRBOberirdischKostenDaten";
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.SizeF = new System.Drawing.SizeF(223F, 50F);
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.StylePriority.UseBorders = false;
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.StylePriority.UsePadding = false;
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.Text = "0 €";
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel87
            // 
            this.xrLabel87.Dpi = 254F;
            this.xrLabel87.LocationFloat = new DevExpress.Utils.PointFloat(0.31F, 230F);
            this.xrLabel87.Name = "xrLabel87";
            this.xrLabel87.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel87.SizeF = new System.Drawing.SizeF(1123.691F, 49.99976F);
            this.xrLabel87.StylePriority.UseTextAlignment = false;
            this.xrLabel87.Text = "Rückbau oberirdische tech. Anlagen";
            this.xrLabel87.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel86
            // 
            this.xrLabel86.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel86.Dpi = 254F;
            this.xrLabel86.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel86.LocationFloat = new DevExpress.Utils.PointFloat(1201.75F, 229.9998F);
            this.xrLabel86.Name = "xrLabel86";
            this.xrLabel86.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel86.SizeF = new System.Drawing.SizeF(224.2501F, 50F);
            this.xrLabel86.StylePriority.UseBorders = false;
            this.xrLabel86.StylePriority.UseFont = false;
            this.xrLabel86.StylePriority.UsePadding = false;
            this.xrLabel86.StylePriority.UseTextAlignment = false;
            this.xrLabel86.Text = "pauschal";
            this.xrLabel86.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel85
            // 
            this.xrLabel85.Dpi = 254F;
            this.xrLabel85.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel85.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 229.9998F);
            this.xrLabel85.Name = "xrLabel85";
            this.xrLabel85.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel85.SizeF = new System.Drawing.SizeF(73.74951F, 50F);
            this.xrLabel85.StylePriority.UseFont = false;
            this.xrLabel85.StylePriority.UsePadding = false;
            this.xrLabel85.StylePriority.UseTextAlignment = false;
            this.xrLabel85.Text = "=";
            this.xrLabel85.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel84
            // 
            this.xrLabel84.Dpi = 254F;
            this.xrLabel84.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel84.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 160F);
            this.xrLabel84.Name = "xrLabel84";
            this.xrLabel84.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel84.SizeF = new System.Drawing.SizeF(71.99585F, 50F);
            this.xrLabel84.StylePriority.UseFont = false;
            this.xrLabel84.StylePriority.UsePadding = false;
            this.xrLabel84.StylePriority.UseTextAlignment = false;
            this.xrLabel84.Text = "=";
            this.xrLabel84.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel83
            // 
            this.xrLabel83.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel83.Dpi = 254F;
            this.xrLabel83.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel83.LocationFloat = new DevExpress.Utils.PointFloat(1202F, 160F);
            this.xrLabel83.Name = "xrLabel83";
            this.xrLabel83.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel83.SizeF = new System.Drawing.SizeF(224.0004F, 50F);
            this.xrLabel83.StylePriority.UseBorders = false;
            this.xrLabel83.StylePriority.UseFont = false;
            this.xrLabel83.StylePriority.UsePadding = false;
            this.xrLabel83.StylePriority.UseTextAlignment = false;
            this.xrLabel83.Text = "pauschal";
            this.xrLabel83.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel47
            // 
            this.xrLabel47.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel47.Dpi = 254F;
            this.xrLabel47.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrLabel47.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrLabel47.Name = "xrLabel47";
            this.xrLabel47.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel47.SizeF = new System.Drawing.SizeF(1727F, 50F);
            this.xrLabel47.StylePriority.UseBackColor = false;
            this.xrLabel47.StylePriority.UseFont = false;
            this.xrLabel47.StylePriority.UseTextAlignment = false;
            this.xrLabel47.Text = "Rückbau - Sonstige Kosten - z.B. Kosten für Ingenieure oder Kosten für Rückbau tec" +
    "h. Anlagen";
            this.xrLabel47.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel59
            // 
            this.xrLabel59.Dpi = 254F;
            this.xrLabel59.LocationFloat = new DevExpress.Utils.PointFloat(0.31F, 160F);
            this.xrLabel59.Name = "xrLabel59";
            this.xrLabel59.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel59.SizeF = new System.Drawing.SizeF(1123.688F, 50F);
            this.xrLabel59.StylePriority.UseTextAlignment = false;
            this.xrLabel59.Text = "Sonderkosten (z.B. Spezialbau)";
            this.xrLabel59.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblRBSonstigeKostenBaustelleneinrichtungDaten
            // 
            this.lblRBSonstigeKostenBaustelleneinrichtungDaten.Dpi = 254F;
            this.lblRBSonstigeKostenBaustelleneinrichtungDaten.LocationFloat = new DevExpress.Utils.PointFloat(0F, 90F);
            this.lblRBSonstigeKostenBaustelleneinrichtungDaten.Name = "lblRBSonstigeKostenBaustelleneinrichtungDaten";
            this.lblRBSonstigeKostenBaustelleneinrichtungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblRBSonstigeKostenBaustelleneinrichtungDaten.SizeF = new System.Drawing.SizeF(1124F, 50.00024F);
            this.lblRBSonstigeKostenBaustelleneinrichtungDaten.StylePriority.UseTextAlignment = false;
            this.lblRBSonstigeKostenBaustelleneinrichtungDaten.Text = "Baustelleneinrichtung ({0:P0} der Baukosten ohne Ingenieurleistungen)";
            this.lblRBSonstigeKostenBaustelleneinrichtungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblRBSonstigeKostenSonderkostenKostenDaten
            // 
            this.lblRBSonstigeKostenSonderkostenKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblRBSonstigeKostenSonderkostenKostenDaten.CanGrow = false;
            this.lblRBSonstigeKostenSonderkostenKostenDaten.Dpi = 254F;
            this.lblRBSonstigeKostenSonderkostenKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1499.996F, 160F);
            this.lblRBSonstigeKostenSonderkostenKostenDaten.Name = "lblRBSonstigeKostenSonderkostenKostenDaten";
            this.lblRBSonstigeKostenSonderkostenKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblRBSonstigeKostenSonderkostenKostenDaten.SizeF = new System.Drawing.SizeF(223.5608F, 50F);
            this.lblRBSonstigeKostenSonderkostenKostenDaten.StylePriority.UseBorders = false;
            this.lblRBSonstigeKostenSonderkostenKostenDaten.StylePriority.UsePadding = false;
            this.lblRBSonstigeKostenSonderkostenKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblRBSonstigeKostenSonderkostenKostenDaten.Text = "0 €";
            this.lblRBSonstigeKostenSonderkostenKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblRBSonstigeKostenBaustelleneinrichtungKostenDaten
            // 
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.CanGrow = false;
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.Dpi = 254F;
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1502.311F, 89.99998F);
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.Name = "lblRBSonstigeKostenBaustelleneinrichtungKostenDaten";
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
            InitializeComponentPart5();
        }

        #endregion
    }
}
