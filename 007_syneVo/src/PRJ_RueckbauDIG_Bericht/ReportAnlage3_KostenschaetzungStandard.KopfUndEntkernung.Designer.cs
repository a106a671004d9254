#pragma warning disable 1591

namespace PRJ_RueckbauDIG_Bericht
{
    public partial class ReportAnlage3_KostenschaetzungStandard
    {
        private void InitializeComponentPart4()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportAnlage3_KostenschaetzungStandard));
            this.lblSummeOben.Name = "lblSummeOben";
            this.lblSummeOben.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblSummeOben.SizeF = new System.Drawing.SizeF(75F, 50F);
            this.lblSummeOben.StylePriority.UseTextAlignment = false;
            this.lblSummeOben.Text = "=";
            this.lblSummeOben.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblMultiplikationUnten
            // 
            this.lblMultiplikationUnten.Dpi = 254F;
            this.lblMultiplikationUnten.LocationFloat = new DevExpress.Utils.PointFloat(1112.001F, 160F);
            this.lblMultiplikationUnten.Name = "lblMultiplikationUnten";
            this.lblMultiplikationUnten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblMultiplikationUnten.SizeF = new System.Drawing.SizeF(76F, 50F);
            this.lblMultiplikationUnten.StylePriority.UseTextAlignment = false;
            this.lblMultiplikationUnten.Text = "x";
            this.lblMultiplikationUnten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblMultiplikationOben
            // 
            this.lblMultiplikationOben.Dpi = 254F;
            this.lblMultiplikationOben.LocationFloat = new DevExpress.Utils.PointFloat(1112.001F, 90F);
            this.lblMultiplikationOben.Name = "lblMultiplikationOben";
            this.lblMultiplikationOben.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblMultiplikationOben.SizeF = new System.Drawing.SizeF(75.99976F, 50F);
            this.lblMultiplikationOben.StylePriority.UseTextAlignment = false;
            this.lblMultiplikationOben.Text = "x";
            this.lblMultiplikationOben.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblKostenBisGOKDaten
            // 
            this.lblKostenBisGOKDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblKostenBisGOKDaten.CanGrow = false;
            this.lblKostenBisGOKDaten.Dpi = 254F;
            this.lblKostenBisGOKDaten.LocationFloat = new DevExpress.Utils.PointFloat(1528F, 90.00008F);
            this.lblKostenBisGOKDaten.Name = "lblKostenBisGOKDaten";
            this.lblKostenBisGOKDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblKostenBisGOKDaten.SizeF = new System.Drawing.SizeF(198F, 50F);
            this.lblKostenBisGOKDaten.StylePriority.UseBorders = false;
            this.lblKostenBisGOKDaten.StylePriority.UsePadding = false;
            this.lblKostenBisGOKDaten.StylePriority.UseTextAlignment = false;
            this.lblKostenBisGOKDaten.Text = "0 €";
            this.lblKostenBisGOKDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblKostenUnterGOKDaten
            // 
            this.lblKostenUnterGOKDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblKostenUnterGOKDaten.CanGrow = false;
            this.lblKostenUnterGOKDaten.Dpi = 254F;
            this.lblKostenUnterGOKDaten.LocationFloat = new DevExpress.Utils.PointFloat(1528F, 160F);
            this.lblKostenUnterGOKDaten.Name = "lblKostenUnterGOKDaten";
            this.lblKostenUnterGOKDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblKostenUnterGOKDaten.SizeF = new System.Drawing.SizeF(198F, 50F);
            this.lblKostenUnterGOKDaten.StylePriority.UseBorders = false;
            this.lblKostenUnterGOKDaten.StylePriority.UsePadding = false;
            this.lblKostenUnterGOKDaten.StylePriority.UseTextAlignment = false;
            this.lblKostenUnterGOKDaten.Text = "0 €";
            this.lblKostenUnterGOKDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEinheitskostenBisGOKDaten
            // 
            this.lblEinheitskostenBisGOKDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEinheitskostenBisGOKDaten.CanGrow = false;
            this.lblEinheitskostenBisGOKDaten.Dpi = 254F;
            this.lblEinheitskostenBisGOKDaten.LocationFloat = new DevExpress.Utils.PointFloat(1200F, 90F);
            this.lblEinheitskostenBisGOKDaten.Name = "lblEinheitskostenBisGOKDaten";
            this.lblEinheitskostenBisGOKDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblEinheitskostenBisGOKDaten.SizeF = new System.Drawing.SizeF(200F, 50F);
            this.lblEinheitskostenBisGOKDaten.StylePriority.UseBorders = false;
            this.lblEinheitskostenBisGOKDaten.StylePriority.UseTextAlignment = false;
            this.lblEinheitskostenBisGOKDaten.Text = "0 €";
            this.lblEinheitskostenBisGOKDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEinheitskostenUnterGOKDaten
            // 
            this.lblEinheitskostenUnterGOKDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEinheitskostenUnterGOKDaten.CanGrow = false;
            this.lblEinheitskostenUnterGOKDaten.Dpi = 254F;
            this.lblEinheitskostenUnterGOKDaten.LocationFloat = new DevExpress.Utils.PointFloat(1200F, 160F);
            this.lblEinheitskostenUnterGOKDaten.Name = "lblEinheitskostenUnterGOKDaten";
            this.lblEinheitskostenUnterGOKDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblEinheitskostenUnterGOKDaten.SizeF = new System.Drawing.SizeF(200F, 50F);
            this.lblEinheitskostenUnterGOKDaten.StylePriority.UseBorders = false;
            this.lblEinheitskostenUnterGOKDaten.StylePriority.UseTextAlignment = false;
            this.lblEinheitskostenUnterGOKDaten.Text = "0 €";
            this.lblEinheitskostenUnterGOKDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblGesamtvolumenUnterGOKDaten
            // 
            this.lblGesamtvolumenUnterGOKDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblGesamtvolumenUnterGOKDaten.CanGrow = false;
            this.lblGesamtvolumenUnterGOKDaten.Dpi = 254F;
            this.lblGesamtvolumenUnterGOKDaten.LocationFloat = new DevExpress.Utils.PointFloat(900.0006F, 160F);
            this.lblGesamtvolumenUnterGOKDaten.Name = "lblGesamtvolumenUnterGOKDaten";
            this.lblGesamtvolumenUnterGOKDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblGesamtvolumenUnterGOKDaten.SizeF = new System.Drawing.SizeF(200F, 50F);
            this.lblGesamtvolumenUnterGOKDaten.StylePriority.UseBorders = false;
            this.lblGesamtvolumenUnterGOKDaten.StylePriority.UseTextAlignment = false;
            this.lblGesamtvolumenUnterGOKDaten.Text = "0";
            this.lblGesamtvolumenUnterGOKDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblGesamtvolumenBisGOKDaten
            // 
            this.lblGesamtvolumenBisGOKDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblGesamtvolumenBisGOKDaten.CanGrow = false;
            this.lblGesamtvolumenBisGOKDaten.Dpi = 254F;
            this.lblGesamtvolumenBisGOKDaten.LocationFloat = new DevExpress.Utils.PointFloat(900.0004F, 90.00006F);
            this.lblGesamtvolumenBisGOKDaten.Name = "lblGesamtvolumenBisGOKDaten";
            this.lblGesamtvolumenBisGOKDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblGesamtvolumenBisGOKDaten.SizeF = new System.Drawing.SizeF(200F, 50F);
            this.lblGesamtvolumenBisGOKDaten.StylePriority.UseBorders = false;
            this.lblGesamtvolumenBisGOKDaten.StylePriority.UseTextAlignment = false;
            this.lblGesamtvolumenBisGOKDaten.Text = "0";
            this.lblGesamtvolumenBisGOKDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblKostenHeader
            // 
            this.lblKostenHeader.Dpi = 254F;
            this.lblKostenHeader.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.lblKostenHeader.LocationFloat = new DevExpress.Utils.PointFloat(1528F, 50.00003F);
            this.lblKostenHeader.Name = "lblKostenHeader";
            this.lblKostenHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblKostenHeader.SizeF = new System.Drawing.SizeF(198F, 40F);
            this.lblKostenHeader.StylePriority.UseFont = false;
            this.lblKostenHeader.StylePriority.UseTextAlignment = false;
            this.lblKostenHeader.Text = "Kosten [€]";
            this.lblKostenHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblRueckbaukostenEntkerntUnterBOK
            // 
            this.lblRueckbaukostenEntkerntUnterBOK.Dpi = 254F;
            this.lblRueckbaukostenEntkerntUnterBOK.LocationFloat = new DevExpress.Utils.PointFloat(0F, 160F);
            this.lblRueckbaukostenEntkerntUnterBOK.Name = "lblRueckbaukostenEntkerntUnterBOK";
            this.lblRueckbaukostenEntkerntUnterBOK.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblRueckbaukostenEntkerntUnterBOK.SizeF = new System.Drawing.SizeF(850F, 50F);
            this.lblRueckbaukostenEntkerntUnterBOK.StylePriority.UseTextAlignment = false;
            this.lblRueckbaukostenEntkerntUnterBOK.Text = "Rückbaukosten entkerntes Gebäude (=Rohbau) unter GOK";
            this.lblRueckbaukostenEntkerntUnterBOK.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblRueckbaukostenEntkerntBisBOK
            // 
            this.lblRueckbaukostenEntkerntBisBOK.Dpi = 254F;
            this.lblRueckbaukostenEntkerntBisBOK.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777F, 90F);
            this.lblRueckbaukostenEntkerntBisBOK.Name = "lblRueckbaukostenEntkerntBisBOK";
            this.lblRueckbaukostenEntkerntBisBOK.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblRueckbaukostenEntkerntBisBOK.SizeF = new System.Drawing.SizeF(850F, 50F);
            this.lblRueckbaukostenEntkerntBisBOK.StylePriority.UseTextAlignment = false;
            this.lblRueckbaukostenEntkerntBisBOK.Text = "Rückbaukosten entkerntes Gebäude (=Rohbau) bis GOK";
            this.lblRueckbaukostenEntkerntBisBOK.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblEinheitskostenHeader
            // 
            this.lblEinheitskostenHeader.Dpi = 254F;
            this.lblEinheitskostenHeader.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.lblEinheitskostenHeader.LocationFloat = new DevExpress.Utils.PointFloat(1150F, 50.00002F);
            this.lblEinheitskostenHeader.Name = "lblEinheitskostenHeader";
            this.lblEinheitskostenHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblEinheitskostenHeader.SizeF = new System.Drawing.SizeF(300F, 40F);
            this.lblEinheitskostenHeader.StylePriority.UseFont = false;
            this.lblEinheitskostenHeader.StylePriority.UseTextAlignment = false;
            this.lblEinheitskostenHeader.Text = "Einheitskosten [€/ m³ BRI]";
            this.lblEinheitskostenHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblGesamtvolumenHeader
            // 
            this.lblGesamtvolumenHeader.Dpi = 254F;
            this.lblGesamtvolumenHeader.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.lblGesamtvolumenHeader.LocationFloat = new DevExpress.Utils.PointFloat(850.0004F, 50.00002F);
            this.lblGesamtvolumenHeader.Name = "lblGesamtvolumenHeader";
            this.lblGesamtvolumenHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblGesamtvolumenHeader.SizeF = new System.Drawing.SizeF(300F, 40F);
            this.lblGesamtvolumenHeader.StylePriority.UseFont = false;
            this.lblGesamtvolumenHeader.StylePriority.UseTextAlignment = false;
            this.lblGesamtvolumenHeader.Text = "Gesamtvolumen [m³ BRI]";
            this.lblGesamtvolumenHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblRBEntkerntUeberschrift
            // 
            this.lblRBEntkerntUeberschrift.BackColor = System.Drawing.Color.DarkGray;
            this.lblRBEntkerntUeberschrift.Dpi = 254F;
            this.lblRBEntkerntUeberschrift.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblRBEntkerntUeberschrift.LocationFloat = new DevExpress.Utils.PointFloat(0F, 6.103516E-05F);
            this.lblRBEntkerntUeberschrift.Name = "lblRBEntkerntUeberschrift";
            this.lblRBEntkerntUeberschrift.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblRBEntkerntUeberschrift.SizeF = new System.Drawing.SizeF(1726F, 50F);
            this.lblRBEntkerntUeberschrift.StylePriority.UseBackColor = false;
            this.lblRBEntkerntUeberschrift.StylePriority.UseFont = false;
            this.lblRBEntkerntUeberschrift.StylePriority.UseTextAlignment = false;
            this.lblRBEntkerntUeberschrift.Text = "Rückbaukosten entkerntes Gebäude - Rohbau - (Material- und Lohnkosten)";
            this.lblRBEntkerntUeberschrift.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblGOKErlaeuterung
            // 
            this.lblGOKErlaeuterung.Dpi = 254F;
            this.lblGOKErlaeuterung.Font = new DevExpress.Drawing.DXFont("Arial", 7F, DevExpress.Drawing.DXFontStyle.Italic);
            this.lblGOKErlaeuterung.LocationFloat = new DevExpress.Utils.PointFloat(0F, 315F);
            this.lblGOKErlaeuterung.Name = "lblGOKErlaeuterung";
            this.lblGOKErlaeuterung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblGOKErlaeuterung.SizeF = new System.Drawing.SizeF(300F, 35F);
            this.lblGOKErlaeuterung.StylePriority.UseFont = false;
            this.lblGOKErlaeuterung.Text = "GOK = Geländeoberkante";
            // 
            // lblAdresseHochbauamt
            // 
            this.lblAdresseHochbauamt.CanGrow = false;
            this.lblAdresseHochbauamt.Dpi = 254F;
            this.lblAdresseHochbauamt.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.lblAdresseHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(1188F, 0F);
            this.lblAdresseHochbauamt.Name = "lblAdresseHochbauamt";
            this.lblAdresseHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAdresseHochbauamt.SizeF = new System.Drawing.SizeF(638F, 120F);
            this.lblAdresseHochbauamt.StylePriority.UseFont = false;
            this.lblAdresseHochbauamt.StylePriority.UseTextAlignment = false;
            this.lblAdresseHochbauamt.Text = "Musterweg 1 12345 Beispielstadt";
            this.lblAdresseHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblFusszeileLo
            // 
            this.lblFusszeileLo.Dpi = 254F;
            this.lblFusszeileLo.LocationFloat = new DevExpress.Utils.PointFloat(100F, 30F);
            this.lblFusszeileLo.Name = "lblFusszeileLo";
            this.lblFusszeileLo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFusszeileLo.SizeF = new System.Drawing.SizeF(400F, 40F);
            this.lblFusszeileLo.StylePriority.UseTextAlignment = false;
            this.lblFusszeileLo.Text = "Bausubstanz (Phase 1)";
            this.lblFusszeileLo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblFusszeileLu
            // 
            this.lblFusszeileLu.CanGrow = false;
            this.lblFusszeileLu.Dpi = 254F;
            this.lblFusszeileLu.LocationFloat = new DevExpress.Utils.PointFloat(100F, 84.99998F);
            this.lblFusszeileLu.Name = "lblFusszeileLu";
            this.lblFusszeileLu.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFusszeileLu.SizeF = new System.Drawing.SizeF(1428F, 40F);
            this.lblFusszeileLu.StylePriority.UseTextAlignment = false;
            this.lblFusszeileLu.Text = "Ehem. US-Liegenschaft HD, ...";
            this.lblFusszeileLu.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // pbLandeswappen
            // 
            this.pbLandeswappen.Dpi = 254F;
            this.pbLandeswappen.Image = ((System.Drawing.Image)(resources.GetObject("pbLandeswappen.Image")));
            this.pbLandeswappen.LocationFloat = new DevExpress.Utils.PointFloat(100F, 0F);
            this.pbLandeswappen.Name = "pbLandeswappen";
            this.pbLandeswappen.SizeF = new System.Drawing.SizeF(120F, 120F);
            this.pbLandeswappen.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // xrPageInfoFusszeile
            // 
            this.xrPageInfoFusszeile.Dpi = 254F;
            this.xrPageInfoFusszeile.Format = "Stand: {0:d}";
            this.xrPageInfoFusszeile.LocationFloat = new DevExpress.Utils.PointFloat(1528F, 85F);
            this.xrPageInfoFusszeile.Name = "xrPageInfoFusszeile";
            this.xrPageInfoFusszeile.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrPageInfoFusszeile.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            this.xrPageInfoFusszeile.SizeF = new System.Drawing.SizeF(298F, 40F);
            this.xrPageInfoFusszeile.PrintOnPage += new DevExpress.XtraReports.UI.PrintOnPageEventHandler(this.xrPageInfoFusszeile_PrintOnPage);
            // 
            // PageFooter
            // 
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblFusszeileLu,
            this.lblFusszeileLo,
            this.xrLine1,
            this.xrPageInfoFusszeile,
            this.lblFusszeileRo});
            this.PageFooter.Dpi = 254F;
            this.PageFooter.HeightF = 125F;
            this.PageFooter.Name = "PageFooter";
            this.PageFooter.StylePriority.UseTextAlignment = false;
            this.PageFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblFusszeileRo
            // 
            this.lblFusszeileRo.Dpi = 254F;
            this.lblFusszeileRo.LocationFloat = new DevExpress.Utils.PointFloat(1528F, 30F);
            this.lblFusszeileRo.Multiline = true;
            this.lblFusszeileRo.Name = "lblFusszeileRo";
            this.lblFusszeileRo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFusszeileRo.SizeF = new System.Drawing.SizeF(298F, 40F);
            this.lblFusszeileRo.StylePriority.UseFont = false;
            this.lblFusszeileRo.Text = "Anlage A3";
            // 
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblAdresseHochbauamt,
            this.lblHochbauamt,
            this.pbLandeswappen});
            this.PageHeader.Dpi = 254F;
            this.PageHeader.HeightF = 155F;
            this.PageHeader.Name = "PageHeader";
            this.PageHeader.PrintOn = DevExpress.XtraReports.UI.PrintOnPages.NotWithReportHeader;
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblHeaderBetreffDaten,
            this.lblHeaderWEDaten,
            this.lblHeaderLiegenschaftDaten,
            this.lblHeaderBetreffText,
            this.lblHeaderWEText,
            this.lblHeaderLiegenschaftText,
            this.lblHeaderBausubstanz,
            this.xrPictureBox1,
            this.lblHochbauamtReportHeader,
            this.lblAdresseHochbauamtReportHeader});
            this.ReportHeader.Dpi = 254F;
            this.ReportHeader.HeightF = 410F;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // lblHeaderBetreffDaten
            // 
            this.lblHeaderBetreffDaten.Dpi = 254F;
            this.lblHeaderBetreffDaten.LocationFloat = new DevExpress.Utils.PointFloat(330F, 325F);
            this.lblHeaderBetreffDaten.Name = "lblHeaderBetreffDaten";
            this.lblHeaderBetreffDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderBetreffDaten.SizeF = new System.Drawing.SizeF(1450F, 50F);
            this.lblHeaderBetreffDaten.Text = "Erhebung der Grunddaten für eine Untersuchung der o.g. Liegenschaft auf mögliche " +
    "Kontamination";
            // 
            // lblHeaderWEDaten
            // 
            this.lblHeaderWEDaten.Dpi = 254F;
            this.lblHeaderWEDaten.LocationFloat = new DevExpress.Utils.PointFloat(330F, 275F);
            this.lblHeaderWEDaten.Name = "lblHeaderWEDaten";
            this.lblHeaderWEDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderWEDaten.SizeF = new System.Drawing.SizeF(1450F, 50F);
            // 
            // lblHeaderLiegenschaftDaten
            // 
            this.lblHeaderLiegenschaftDaten.Dpi = 254F;
            this.lblHeaderLiegenschaftDaten.LocationFloat = new DevExpress.Utils.PointFloat(330F, 225F);
            this.lblHeaderLiegenschaftDaten.Name = "lblHeaderLiegenschaftDaten";
            this.lblHeaderLiegenschaftDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderLiegenschaftDaten.SizeF = new System.Drawing.SizeF(1450F, 50F);
            this.lblHeaderLiegenschaftDaten.Text = "Ehem. US-Liegenschaft {0}{1}";
            // 
            // lblHeaderBetreffText
            // 
            this.lblHeaderBetreffText.Dpi = 254F;
            this.lblHeaderBetreffText.LocationFloat = new DevExpress.Utils.PointFloat(100F, 325F);
            this.lblHeaderBetreffText.Name = "lblHeaderBetreffText";
            this.lblHeaderBetreffText.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderBetreffText.SizeF = new System.Drawing.SizeF(230F, 50F);
            this.lblHeaderBetreffText.Text = "Betr:";
            // 
            // lblHeaderWEText
            // 
            this.lblHeaderWEText.Dpi = 254F;
            this.lblHeaderWEText.LocationFloat = new DevExpress.Utils.PointFloat(100F, 275F);
            this.lblHeaderWEText.Name = "lblHeaderWEText";
            this.lblHeaderWEText.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderWEText.SizeF = new System.Drawing.SizeF(230F, 50F);
            this.lblHeaderWEText.Text = "WE:";
            // 
            // lblHeaderLiegenschaftText
            // 
            this.lblHeaderLiegenschaftText.Dpi = 254F;
            this.lblHeaderLiegenschaftText.LocationFloat = new DevExpress.Utils.PointFloat(100F, 225F);
            this.lblHeaderLiegenschaftText.Name = "lblHeaderLiegenschaftText";
            this.lblHeaderLiegenschaftText.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderLiegenschaftText.SizeF = new System.Drawing.SizeF(230F, 50F);
            this.lblHeaderLiegenschaftText.Text = "Liegenschaft:";
            // 
            // lblHeaderBausubstanz
            // 
            this.lblHeaderBausubstanz.Dpi = 254F;
            this.lblHeaderBausubstanz.Font = new DevExpress.Drawing.DXFont("Arial", 11F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblHeaderBausubstanz.LocationFloat = new DevExpress.Utils.PointFloat(100F, 150F);
            this.lblHeaderBausubstanz.Name = "lblHeaderBausubstanz";
            this.lblHeaderBausubstanz.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHeaderBausubstanz.SizeF = new System.Drawing.SizeF(1100F, 75F);
            this.lblHeaderBausubstanz.StylePriority.UseFont = false;
            this.lblHeaderBausubstanz.Text = "Bausubstanz - Erfassung und Erstbewertung (Phase 1)";
            // 
            // xrPictureBox1
            // 
            this.xrPictureBox1.Dpi = 254F;
            this.xrPictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("xrPictureBox1.Image")));
            this.xrPictureBox1.LocationFloat = new DevExpress.Utils.PointFloat(100F, 0F);
            this.xrPictureBox1.Name = "xrPictureBox1";
            this.xrPictureBox1.SizeF = new System.Drawing.SizeF(120F, 120F);
            this.xrPictureBox1.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // lblHochbauamtReportHeader
            // 
            this.lblHochbauamtReportHeader.CanGrow = false;
            this.lblHochbauamtReportHeader.Dpi = 254F;
            this.lblHochbauamtReportHeader.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this.lblHochbauamtReportHeader.LocationFloat = new DevExpress.Utils.PointFloat(260F, 0F);
            this.lblHochbauamtReportHeader.Name = "lblHochbauamtReportHeader";
            this.lblHochbauamtReportHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblHochbauamtReportHeader.SizeF = new System.Drawing.SizeF(800F, 120F);
            this.lblHochbauamtReportHeader.StylePriority.UseFont = false;
            this.lblHochbauamtReportHeader.StylePriority.UseTextAlignment = false;
            this.lblHochbauamtReportHeader.Text = "MUSTERBEHÖRDE BEISPIELSTADT";
            this.lblHochbauamtReportHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblAdresseHochbauamtReportHeader
            // 
            this.lblAdresseHochbauamtReportHeader.CanGrow = false;
            this.lblAdresseHochbauamtReportHeader.Dpi = 254F;
            this.lblAdresseHochbauamtReportHeader.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.lblAdresseHochbauamtReportHeader.LocationFloat = new DevExpress.Utils.PointFloat(1188F, 0F);
            this.lblAdresseHochbauamtReportHeader.Name = "lblAdresseHochbauamtReportHeader";
            this.lblAdresseHochbauamtReportHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAdresseHochbauamtReportHeader.SizeF = new System.Drawing.SizeF(638F, 120F);
            this.lblAdresseHochbauamtReportHeader.StylePriority.UseFont = false;
            this.lblAdresseHochbauamtReportHeader.StylePriority.UseTextAlignment = false;
            this.lblAdresseHochbauamtReportHeader.Text = "Musterweg 1 12345 Beispielstadt";
            this.lblAdresseHochbauamtReportHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrControlStyle1
            // 
            this.xrControlStyle1.Name = "xrControlStyle1";
            this.xrControlStyle1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 20, 20, 254F);
            // 
            // drESKEntkernung
            // 
            this.drESKEntkernung.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.dbESKEntkernung,
            this.GroupHeader1,
            this.GroupFooter1});
            this.drESKEntkernung.Dpi = 254F;
            this.drESKEntkernung.Level = 0;
            this.drESKEntkernung.Name = "drESKEntkernung";
            // 
            // dbESKEntkernung
            // 
            this.dbESKEntkernung.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblESKEntkernungAbfallartDaten,
            this.lblESKEntkernungAvvNrDaten,
            this.lblESKEntkernungLfdNrDaten,
            this.lblESKEntkernungBauabfallDaten,
            this.xrLabel34,
            this.lblESKEntkernungEinheitskostenDaten,
            this.xrLabel52,
            this.lblESKEntkernungKostenDaten});
            this.dbESKEntkernung.Dpi = 254F;
            this.dbESKEntkernung.HeightF = 75F;
            this.dbESKEntkernung.Name = "dbESKEntkernung";
            // 
            // lblESKEntkernungAbfallartDaten
            // 
            this.lblESKEntkernungAbfallartDaten.Dpi = 254F;
            this.lblESKEntkernungAbfallartDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKEntkernungAbfallartDaten.KeepTogether = true;
            this.lblESKEntkernungAbfallartDaten.LocationFloat = new DevExpress.Utils.PointFloat(336.31F, 0F);
            this.lblESKEntkernungAbfallartDaten.Name = "lblESKEntkernungAbfallartDaten";
            this.lblESKEntkernungAbfallartDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.lblESKEntkernungAbfallartDaten.SizeF = new System.Drawing.SizeF(663.3748F, 50F);
            this.lblESKEntkernungAbfallartDaten.StylePriority.UseFont = false;
            this.lblESKEntkernungAbfallartDaten.StylePriority.UsePadding = false;
            this.lblESKEntkernungAbfallartDaten.StylePriority.UseTextAlignment = false;
            this.lblESKEntkernungAbfallartDaten.Text = "abfallart";
            this.lblESKEntkernungAbfallartDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblESKEntkernungAvvNrDaten
            // 
            this.lblESKEntkernungAvvNrDaten.Dpi = 254F;
            this.lblESKEntkernungAvvNrDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKEntkernungAvvNrDaten.LocationFloat = new DevExpress.Utils.PointFloat(196F, 0F);
            this.lblESKEntkernungAvvNrDaten.Name = "lblESKEntkernungAvvNrDaten";
            this.lblESKEntkernungAvvNrDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.lblESKEntkernungAvvNrDaten.SizeF = new System.Drawing.SizeF(140F, 50F);
            this.lblESKEntkernungAvvNrDaten.StylePriority.UseFont = false;
            this.lblESKEntkernungAvvNrDaten.StylePriority.UsePadding = false;
            this.lblESKEntkernungAvvNrDaten.StylePriority.UseTextAlignment = false;
            this.lblESKEntkernungAvvNrDaten.Text = "avvnr";
            this.lblESKEntkernungAvvNrDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblESKEntkernungLfdNrDaten
            // 
            this.lblESKEntkernungLfdNrDaten.Dpi = 254F;
            this.lblESKEntkernungLfdNrDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKEntkernungLfdNrDaten.LocationFloat = new DevExpress.Utils.PointFloat(100F, 0F);
            this.lblESKEntkernungLfdNrDaten.Name = "lblESKEntkernungLfdNrDaten";
            this.lblESKEntkernungLfdNrDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.lblESKEntkernungLfdNrDaten.SizeF = new System.Drawing.SizeF(96F, 50F);
            this.lblESKEntkernungLfdNrDaten.StylePriority.UseFont = false;
            this.lblESKEntkernungLfdNrDaten.StylePriority.UsePadding = false;
            this.lblESKEntkernungLfdNrDaten.StylePriority.UseTextAlignment = false;
            this.lblESKEntkernungLfdNrDaten.Text = "1";
            this.lblESKEntkernungLfdNrDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblESKEntkernungBauabfallDaten
            // 
            this.lblESKEntkernungBauabfallDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblESKEntkernungBauabfallDaten.Dpi = 254F;
            this.lblESKEntkernungBauabfallDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKEntkernungBauabfallDaten.LocationFloat = new DevExpress.Utils.PointFloat(999.69F, 0F);
            this.lblESKEntkernungBauabfallDaten.Name = "lblESKEntkernungBauabfallDaten";
            this.lblESKEntkernungBauabfallDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblESKEntkernungBauabfallDaten.SizeF = new System.Drawing.SizeF(224.0005F, 50F);
            this.lblESKEntkernungBauabfallDaten.StylePriority.UseBorders = false;
            this.lblESKEntkernungBauabfallDaten.StylePriority.UseFont = false;
            this.lblESKEntkernungBauabfallDaten.StylePriority.UsePadding = false;
            this.lblESKEntkernungBauabfallDaten.StylePriority.UseTextAlignment = false;
            this.lblESKEntkernungBauabfallDaten.Text = "0";
            this.lblESKEntkernungBauabfallDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel34
            // 
            this.xrLabel34.Dpi = 254F;
            this.xrLabel34.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel34.LocationFloat = new DevExpress.Utils.PointFloat(1223.7F, 0F);
            this.xrLabel34.Name = "xrLabel34";
            this.xrLabel34.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel34.SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            this.xrLabel34.StylePriority.UseFont = false;
            this.xrLabel34.StylePriority.UsePadding = false;
            this.xrLabel34.StylePriority.UseTextAlignment = false;
            this.xrLabel34.Text = "x";
            this.xrLabel34.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblESKEntkernungEinheitskostenDaten
            // 
            this.lblESKEntkernungEinheitskostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblESKEntkernungEinheitskostenDaten.Dpi = 254F;
            this.lblESKEntkernungEinheitskostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKEntkernungEinheitskostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1301F, 0F);
            this.lblESKEntkernungEinheitskostenDaten.Name = "lblESKEntkernungEinheitskostenDaten";
            this.lblESKEntkernungEinheitskostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblESKEntkernungEinheitskostenDaten.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.lblESKEntkernungEinheitskostenDaten.StylePriority.UseBorders = false;
            this.lblESKEntkernungEinheitskostenDaten.StylePriority.UseFont = false;
            this.lblESKEntkernungEinheitskostenDaten.StylePriority.UsePadding = false;
            this.lblESKEntkernungEinheitskostenDaten.StylePriority.UseTextAlignment = false;
            this.lblESKEntkernungEinheitskostenDaten.Text = "0 €";
            this.lblESKEntkernungEinheitskostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel52
            // 
            this.xrLabel52.Dpi = 254F;
            this.xrLabel52.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel52.LocationFloat = new DevExpress.Utils.PointFloat(1525F, 0F);
            this.xrLabel52.Name = "xrLabel52";
            this.xrLabel52.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel52.SizeF = new System.Drawing.SizeF(75F, 50F);
            this.xrLabel52.StylePriority.UseFont = false;
            this.xrLabel52.StylePriority.UsePadding = false;
            this.xrLabel52.StylePriority.UseTextAlignment = false;
            this.xrLabel52.Text = "=";
            this.xrLabel52.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblESKEntkernungKostenDaten
            // 
            this.lblESKEntkernungKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblESKEntkernungKostenDaten.Dpi = 254F;
            this.lblESKEntkernungKostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKEntkernungKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1603.69F, 0F);
            this.lblESKEntkernungKostenDaten.Name = "lblESKEntkernungKostenDaten";
            this.lblESKEntkernungKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblESKEntkernungKostenDaten.SizeF = new System.Drawing.SizeF(222F, 50F);
            this.lblESKEntkernungKostenDaten.StylePriority.UseBorders = false;
            this.lblESKEntkernungKostenDaten.StylePriority.UseFont = false;
            this.lblESKEntkernungKostenDaten.StylePriority.UsePadding = false;
            this.lblESKEntkernungKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblESKEntkernungKostenDaten.Text = "0 €";
            this.lblESKEntkernungKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.lblESKEntkernungKostenDaten.EvaluateBinding += new DevExpress.XtraReports.UI.BindingEventHandler(this.SetzeSummeKostenDetailReport);
            // 
            // GroupHeader1
            // 
            this.GroupHeader1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel11,
            this.xrLabel50,
            this.xrLabel51,
            this.xrLabel28,
            this.xrLabel53,
            this.xrLabel54,
            this.xrLabel49,
            this.xrLabel61});
            this.GroupHeader1.Dpi = 254F;
            this.GroupHeader1.GroupUnion = DevExpress.XtraReports.UI.GroupUnion.WithFirstDetail;
            this.GroupHeader1.HeightF = 170.0002F;
            this.GroupHeader1.Name = "GroupHeader1";
            // 
            // xrLabel11
            // 
            this.xrLabel11.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel11.Dpi = 254F;
            this.xrLabel11.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrLabel11.LocationFloat = new DevExpress.Utils.PointFloat(100F, 0F);
            this.xrLabel11.Name = "xrLabel11";
            this.xrLabel11.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel11.SizeF = new System.Drawing.SizeF(1726F, 50F);
            this.xrLabel11.StylePriority.UseBackColor = false;
            this.xrLabel11.StylePriority.UseFont = false;
            this.xrLabel11.StylePriority.UseTextAlignment = false;
            this.xrLabel11.Text = "Entsorgungskosten - Entkernung Gebäude -  (nicht gefährliche Abfälle)";
            this.xrLabel11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel50
            // 
            this.xrLabel50.Dpi = 254F;
            this.xrLabel50.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel50.LocationFloat = new DevExpress.Utils.PointFloat(1298.62F, 90F);
            this.xrLabel50.Name = "xrLabel50";
            this.xrLabel50.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel50.SizeF = new System.Drawing.SizeF(226F, 80F);
            this.xrLabel50.StylePriority.UseFont = false;
            this.xrLabel50.StylePriority.UsePadding = false;
            this.xrLabel50.StylePriority.UseTextAlignment = false;
            this.xrLabel50.Text = "Einheitskosten [€/t]";
            this.xrLabel50.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel51
            // 
            this.xrLabel51.Dpi = 254F;
            this.xrLabel51.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel51.LocationFloat = new DevExpress.Utils.PointFloat(998.62F, 90F);
            this.xrLabel51.Name = "xrLabel51";
            this.xrLabel51.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel51.SizeF = new System.Drawing.SizeF(223.9999F, 80F);
            this.xrLabel51.StylePriority.UseFont = false;
            this.xrLabel51.StylePriority.UsePadding = false;
            this.xrLabel51.StylePriority.UseTextAlignment = false;
            this.xrLabel51.Text = "Bauabfall [t]";
            this.xrLabel51.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel28
            // 
            this.xrLabel28.Dpi = 254F;
            this.xrLabel28.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel28.LocationFloat = new DevExpress.Utils.PointFloat(334.94F, 90F);
            this.xrLabel28.Name = "xrLabel28";
            this.xrLabel28.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel28.SizeF = new System.Drawing.SizeF(663.3696F, 80.00024F);
            this.xrLabel28.StylePriority.UseFont = false;
            this.xrLabel28.StylePriority.UsePadding = false;
            this.xrLabel28.StylePriority.UseTextAlignment = false;
            this.xrLabel28.Text = "Abfallart";
            this.xrLabel28.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel53
            // 
            this.xrLabel53.Dpi = 254F;
            this.xrLabel53.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel53.LocationFloat = new DevExpress.Utils.PointFloat(196.62F, 90F);
            this.xrLabel53.Name = "xrLabel53";
            this.xrLabel53.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel53.SizeF = new System.Drawing.SizeF(138.3162F, 80.00023F);
            this.xrLabel53.StylePriority.UseFont = false;
            this.xrLabel53.StylePriority.UsePadding = false;
            this.xrLabel53.StylePriority.UseTextAlignment = false;
            this.xrLabel53.Text = "AVV-Nr.";
            this.xrLabel53.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel54
            // 
            this.xrLabel54.Dpi = 254F;
            this.xrLabel54.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel54.LocationFloat = new DevExpress.Utils.PointFloat(100F, 90F);
            this.xrLabel54.Name = "xrLabel54";
            this.xrLabel54.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel54.SizeF = new System.Drawing.SizeF(96F, 80F);
            this.xrLabel54.StylePriority.UseFont = false;
            this.xrLabel54.StylePriority.UsePadding = false;
            this.xrLabel54.StylePriority.UseTextAlignment = false;
            this.xrLabel54.Text = "lfd. Nr.";
        }
    }
}

#pragma warning restore 1591
