namespace PRJ_RueckbauDIG_Bericht
{
    public partial class ReportAnlage3_KostenschaetzungSondergebaeude
    {
        private void InitializeComponentPart4()
        {
            // 
            // xrTableCell35
            // 
            this.xrTableCell35.Text = "0,002";
            this.xrTableCell35.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell35.Weight = 0.28212071680959363D;
            // 
            // lblBasiswerte
            // 
            this.lblBasiswerte.Dpi = 254F;
            this.lblBasiswerte.LocationFloat = new DevExpress.Utils.PointFloat(0F, 65F);
            this.lblBasiswerte.Name = "lblBasiswerte";
            this.lblBasiswerte.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBasiswerte.SizeF = new System.Drawing.SizeF(1180F, 50F);
            this.lblBasiswerte.StylePriority.UseTextAlignment = false;
            this.lblBasiswerte.Text = "Basiswerte für die Mengeneinschätzung - Rohbau - über Wahl des Gebäudetyps";
            this.lblBasiswerte.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblESKEntkerntUeberschrift
            // 
            this.lblESKEntkerntUeberschrift.BackColor = System.Drawing.Color.DarkGray;
            this.lblESKEntkerntUeberschrift.Dpi = 254F;
            this.lblESKEntkerntUeberschrift.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblESKEntkerntUeberschrift.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.lblESKEntkerntUeberschrift.Name = "lblESKEntkerntUeberschrift";
            this.lblESKEntkerntUeberschrift.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblESKEntkerntUeberschrift.SizeF = new System.Drawing.SizeF(1727F, 50F);
            this.lblESKEntkerntUeberschrift.StylePriority.UseBackColor = false;
            this.lblESKEntkerntUeberschrift.StylePriority.UseFont = false;
            this.lblESKEntkerntUeberschrift.StylePriority.UseTextAlignment = false;
            this.lblESKEntkerntUeberschrift.Text = "Entsorgungskosten entkerntes Gebäude - Rohbau -";
            this.lblESKEntkerntUeberschrift.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel12
            // 
            this.xrLabel12.Dpi = 254F;
            this.xrLabel12.LocationFloat = new DevExpress.Utils.PointFloat(998.25F, 1175F);
            this.xrLabel12.Name = "xrLabel12";
            this.xrLabel12.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 29, 0, 0, 254F);
            this.xrLabel12.SizeF = new System.Drawing.SizeF(501.75F, 50F);
            this.xrLabel12.StylePriority.UsePadding = false;
            this.xrLabel12.StylePriority.UseTextAlignment = false;
            this.xrLabel12.Text = "Kosten Entsorgung - [€]";
            this.xrLabel12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblKostenEntsorgungRohbauDaten
            // 
            this.lblKostenEntsorgungRohbauDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblKostenEntsorgungRohbauDaten.CanGrow = false;
            this.lblKostenEntsorgungRohbauDaten.Dpi = 254F;
            this.lblKostenEntsorgungRohbauDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblKostenEntsorgungRohbauDaten.LocationFloat = new DevExpress.Utils.PointFloat(1504F, 1175F);
            this.lblKostenEntsorgungRohbauDaten.Name = "lblKostenEntsorgungRohbauDaten";
            this.lblKostenEntsorgungRohbauDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 10, 0, 0, 254F);
            this.lblKostenEntsorgungRohbauDaten.SizeF = new System.Drawing.SizeF(222F, 50F);
            this.lblKostenEntsorgungRohbauDaten.StylePriority.UseBorders = false;
            this.lblKostenEntsorgungRohbauDaten.StylePriority.UseFont = false;
            this.lblKostenEntsorgungRohbauDaten.StylePriority.UsePadding = false;
            this.lblKostenEntsorgungRohbauDaten.StylePriority.UseTextAlignment = false;
            this.lblKostenEntsorgungRohbauDaten.Text = "0 €";
            this.lblKostenEntsorgungRohbauDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.lblKostenEntsorgungRohbauDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblKostenEntsorgungRohbauDaten_BeforePrint);
            // 
            // pnlRBEntkernt
            // 
            this.pnlRBEntkernt.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblGesamtvolumenSummeDaten,
            this.xrLabel2,
            this.xrLabel1,
            this.lblKostenRueckbauText,
            this.lblKostenRueckbauDaten,
            this.lblSonstigeRBKostenSummeText,
            this.lblSonstigeRBKostenSummeDaten,
            this.lblSummeUnten,
            this.lblSummeOben,
            this.lblMultiplikationUnten,
            this.lblMultiplikationOben,
            this.lblKostenBisGOKDaten,
            this.lblKostenUnterGOKDaten,
            this.lblEinheitskostenBisGOKDaten,
            this.lblEinheitskostenUnterGOKDaten,
            this.lblGesamtvolumenUnterGOKDaten,
            this.lblGesamtvolumenBisGOKDaten,
            this.lblKostenHeader,
            this.lblRueckbaukostenEntkerntUnterBOK,
            this.lblRueckbaukostenEntkerntBisBOK,
            this.lblEinheitskostenHeader,
            this.lblGesamtvolumenHeader,
            this.lblRBEntkerntUeberschrift,
            this.lblGOKErlaeuterung});
            this.pnlRBEntkernt.Dpi = 254F;
            this.pnlRBEntkernt.LocationFloat = new DevExpress.Utils.PointFloat(0F, 209F);
            this.pnlRBEntkernt.Name = "pnlRBEntkernt";
            this.pnlRBEntkernt.SizeF = new System.Drawing.SizeF(1727F, 440F);
            // 
            // lblGesamtvolumenSummeDaten
            // 
            this.lblGesamtvolumenSummeDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblGesamtvolumenSummeDaten.CanGrow = false;
            this.lblGesamtvolumenSummeDaten.Dpi = 254F;
            this.lblGesamtvolumenSummeDaten.LocationFloat = new DevExpress.Utils.PointFloat(900.0007F, 300F);
            this.lblGesamtvolumenSummeDaten.Name = "lblGesamtvolumenSummeDaten";
            this.lblGesamtvolumenSummeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblGesamtvolumenSummeDaten.SizeF = new System.Drawing.SizeF(200F, 50F);
            this.lblGesamtvolumenSummeDaten.StylePriority.UseBorders = false;
            this.lblGesamtvolumenSummeDaten.StylePriority.UseTextAlignment = false;
            this.lblGesamtvolumenSummeDaten.Text = "0";
            this.lblGesamtvolumenSummeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel2
            // 
            this.xrLabel2.Dpi = 254F;
            this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(650F, 300F);
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel2.SizeF = new System.Drawing.SizeF(250F, 50F);
            this.xrLabel2.StylePriority.UseTextAlignment = false;
            this.xrLabel2.Text = "Gesamtvolumen";
            this.xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel1
            // 
            this.xrLabel1.Dpi = 254F;
            this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(1200F, 230F);
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel1.SizeF = new System.Drawing.SizeF(199.9999F, 50.00003F);
            this.xrLabel1.StylePriority.UseTextAlignment = false;
            this.xrLabel1.Text = "pauschal";
            this.xrLabel1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblKostenRueckbauText
            // 
            this.lblKostenRueckbauText.Dpi = 254F;
            this.lblKostenRueckbauText.LocationFloat = new DevExpress.Utils.PointFloat(774.37F, 370F);
            this.lblKostenRueckbauText.Multiline = true;
            this.lblKostenRueckbauText.Name = "lblKostenRueckbauText";
            this.lblKostenRueckbauText.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 29, 0, 0, 254F);
            this.lblKostenRueckbauText.SizeF = new System.Drawing.SizeF(727.8826F, 50F);
            this.lblKostenRueckbauText.StylePriority.UsePadding = false;
            this.lblKostenRueckbauText.StylePriority.UseTextAlignment = false;
            this.lblKostenRueckbauText.Text = "Kosten Rückbau - [€]";
            this.lblKostenRueckbauText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblKostenRueckbauDaten
            // 
            this.lblKostenRueckbauDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblKostenRueckbauDaten.CanGrow = false;
            this.lblKostenRueckbauDaten.Dpi = 254F;
            this.lblKostenRueckbauDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblKostenRueckbauDaten.LocationFloat = new DevExpress.Utils.PointFloat(1505F, 369.9999F);
            this.lblKostenRueckbauDaten.Name = "lblKostenRueckbauDaten";
            this.lblKostenRueckbauDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblKostenRueckbauDaten.SizeF = new System.Drawing.SizeF(222F, 50F);
            this.lblKostenRueckbauDaten.StylePriority.UseBorders = false;
            this.lblKostenRueckbauDaten.StylePriority.UseFont = false;
            this.lblKostenRueckbauDaten.StylePriority.UsePadding = false;
            this.lblKostenRueckbauDaten.StylePriority.UseTextAlignment = false;
            this.lblKostenRueckbauDaten.Text = "0 €";
            this.lblKostenRueckbauDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.lblKostenRueckbauDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblKostenRueckbauDaten_BeforePrint);
            // 
            // lblSonstigeRBKostenSummeText
            // 
            this.lblSonstigeRBKostenSummeText.Dpi = 254F;
            this.lblSonstigeRBKostenSummeText.LocationFloat = new DevExpress.Utils.PointFloat(0F, 230F);
            this.lblSonstigeRBKostenSummeText.Name = "lblSonstigeRBKostenSummeText";
            this.lblSonstigeRBKostenSummeText.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblSonstigeRBKostenSummeText.SizeF = new System.Drawing.SizeF(850F, 50F);
            this.lblSonstigeRBKostenSummeText.StylePriority.UseTextAlignment = false;
            this.lblSonstigeRBKostenSummeText.Text = "Sonstige Rückbaukosten (z.B. Schadstoffe)";
            this.lblSonstigeRBKostenSummeText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblSonstigeRBKostenSummeDaten
            // 
            this.lblSonstigeRBKostenSummeDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblSonstigeRBKostenSummeDaten.CanGrow = false;
            this.lblSonstigeRBKostenSummeDaten.Dpi = 254F;
            this.lblSonstigeRBKostenSummeDaten.LocationFloat = new DevExpress.Utils.PointFloat(1528F, 230F);
            this.lblSonstigeRBKostenSummeDaten.Name = "lblSonstigeRBKostenSummeDaten";
            this.lblSonstigeRBKostenSummeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblSonstigeRBKostenSummeDaten.SizeF = new System.Drawing.SizeF(198.9999F, 50F);
            this.lblSonstigeRBKostenSummeDaten.StylePriority.UseBorders = false;
            this.lblSonstigeRBKostenSummeDaten.StylePriority.UsePadding = false;
            this.lblSonstigeRBKostenSummeDaten.StylePriority.UseTextAlignment = false;
            this.lblSonstigeRBKostenSummeDaten.Text = "0 €";
            this.lblSonstigeRBKostenSummeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblSummeUnten
            // 
            this.lblSummeUnten.Dpi = 254F;
            this.lblSummeUnten.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 160F);
            this.lblSummeUnten.Name = "lblSummeUnten";
            this.lblSummeUnten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblSummeUnten.SizeF = new System.Drawing.SizeF(76.49951F, 50.00003F);
            this.lblSummeUnten.StylePriority.UseTextAlignment = false;
            this.lblSummeUnten.Text = "=";
            this.lblSummeUnten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblSummeOben
            // 
            this.lblSummeOben.Dpi = 254F;
            this.lblSummeOben.LocationFloat = new DevExpress.Utils.PointFloat(1425.75F, 90.00006F);
            this.lblSummeOben.Name = "lblSummeOben";
            this.lblSummeOben.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblSummeOben.SizeF = new System.Drawing.SizeF(76.49951F, 50.00003F);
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
            this.lblKostenBisGOKDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblKostenBisGOKDaten.CanGrow = false;
            this.lblKostenBisGOKDaten.Dpi = 254F;
            this.lblKostenBisGOKDaten.LocationFloat = new DevExpress.Utils.PointFloat(1528F, 90.00008F);
            this.lblKostenBisGOKDaten.Name = "lblKostenBisGOKDaten";
            this.lblKostenBisGOKDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblKostenBisGOKDaten.SizeF = new System.Drawing.SizeF(199F, 50F);
            this.lblKostenBisGOKDaten.StylePriority.UseBorders = false;
            this.lblKostenBisGOKDaten.StylePriority.UsePadding = false;
            this.lblKostenBisGOKDaten.StylePriority.UseTextAlignment = false;
            this.lblKostenBisGOKDaten.Text = "0 €";
            this.lblKostenBisGOKDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblKostenUnterGOKDaten
            // 
            this.lblKostenUnterGOKDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblKostenUnterGOKDaten.CanGrow = false;
            this.lblKostenUnterGOKDaten.Dpi = 254F;
            this.lblKostenUnterGOKDaten.LocationFloat = new DevExpress.Utils.PointFloat(1528F, 160.0001F);
            this.lblKostenUnterGOKDaten.Name = "lblKostenUnterGOKDaten";
            this.lblKostenUnterGOKDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblKostenUnterGOKDaten.SizeF = new System.Drawing.SizeF(199F, 50F);
            this.lblKostenUnterGOKDaten.StylePriority.UseBorders = false;
            this.lblKostenUnterGOKDaten.StylePriority.UsePadding = false;
            this.lblKostenUnterGOKDaten.StylePriority.UseTextAlignment = false;
            this.lblKostenUnterGOKDaten.Text = "0 €";
            this.lblKostenUnterGOKDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEinheitskostenBisGOKDaten
            // 
            this.lblEinheitskostenBisGOKDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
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
            this.lblEinheitskostenUnterGOKDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblEinheitskostenUnterGOKDaten.CanGrow = false;
            this.lblEinheitskostenUnterGOKDaten.Dpi = 254F;
            this.lblEinheitskostenUnterGOKDaten.LocationFloat = new DevExpress.Utils.PointFloat(1200F, 160.0001F);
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
            this.lblGesamtvolumenUnterGOKDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblGesamtvolumenUnterGOKDaten.CanGrow = false;
            this.lblGesamtvolumenUnterGOKDaten.Dpi = 254F;
            this.lblGesamtvolumenUnterGOKDaten.LocationFloat = new DevExpress.Utils.PointFloat(900.0002F, 160.0001F);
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
            this.lblGesamtvolumenBisGOKDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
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
            this.lblKostenHeader.SizeF = new System.Drawing.SizeF(199F, 40F);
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
            this.lblRueckbaukostenEntkerntUnterBOK.SizeF = new System.Drawing.SizeF(900.0003F, 50F);
            this.lblRueckbaukostenEntkerntUnterBOK.StylePriority.UseTextAlignment = false;
            this.lblRueckbaukostenEntkerntUnterBOK.Text = "Rückbaukosten Gebäude unter GOK (Entkernung + Abbruch)";
            this.lblRueckbaukostenEntkerntUnterBOK.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblRueckbaukostenEntkerntBisBOK
            // 
            this.lblRueckbaukostenEntkerntBisBOK.Dpi = 254F;
            this.lblRueckbaukostenEntkerntBisBOK.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777F, 90F);
            this.lblRueckbaukostenEntkerntBisBOK.Name = "lblRueckbaukostenEntkerntBisBOK";
            this.lblRueckbaukostenEntkerntBisBOK.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblRueckbaukostenEntkerntBisBOK.SizeF = new System.Drawing.SizeF(900F, 50F);
            this.lblRueckbaukostenEntkerntBisBOK.StylePriority.UseTextAlignment = false;
            this.lblRueckbaukostenEntkerntBisBOK.Text = "Rückbaukosten Gebäude bis GOK (Entkernung + Abbruch)";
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
            this.lblRBEntkerntUeberschrift.SizeF = new System.Drawing.SizeF(1727F, 50F);
            this.lblRBEntkerntUeberschrift.StylePriority.UseBackColor = false;
            this.lblRBEntkerntUeberschrift.StylePriority.UseFont = false;
            this.lblRBEntkerntUeberschrift.StylePriority.UseTextAlignment = false;
            this.lblRBEntkerntUeberschrift.Text = "Rückbaukosten Gebäude";
            this.lblRBEntkerntUeberschrift.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblGOKErlaeuterung
            // 
            this.lblGOKErlaeuterung.Dpi = 254F;
            this.lblGOKErlaeuterung.Font = new DevExpress.Drawing.DXFont("Arial", 7F, DevExpress.Drawing.DXFontStyle.Italic);
            this.lblGOKErlaeuterung.LocationFloat = new DevExpress.Utils.PointFloat(2.06F, 385F);
            this.lblGOKErlaeuterung.Name = "lblGOKErlaeuterung";
            this.lblGOKErlaeuterung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblGOKErlaeuterung.SizeF = new System.Drawing.SizeF(300F, 35F);
            this.lblGOKErlaeuterung.StylePriority.UseFont = false;
            this.lblGOKErlaeuterung.Text = "GOK = Geländeoberkante";
            // 
            // lblAnlehnung
            // 
            this.lblAnlehnung.Dpi = 254F;
            this.lblAnlehnung.Font = new DevExpress.Drawing.DXFont("Arial", 7F, DevExpress.Drawing.DXFontStyle.Bold | DevExpress.Drawing.DXFontStyle.Italic);
            this.lblAnlehnung.LocationFloat = new DevExpress.Utils.PointFloat(727.9997F, 113.9999F);
            this.lblAnlehnung.Name = "lblAnlehnung";
            this.lblAnlehnung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAnlehnung.SizeF = new System.Drawing.SizeF(999F, 35F);
            this.lblAnlehnung.StylePriority.UseFont = false;
            this.lblAnlehnung.Text = "In Anlehnung an Anhang 2.1.5 und 2.2.5 Arbeitshilfe Recycling \"Kostenermittlung\"";
            // 
            // lblKostenschaetzungGebaeude
            // 
            this.lblKostenschaetzungGebaeude.Dpi = 254F;
            this.lblKostenschaetzungGebaeude.Font = new DevExpress.Drawing.DXFont("Arial", 11F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblKostenschaetzungGebaeude.LocationFloat = new DevExpress.Utils.PointFloat(0.000324782F, 58.9999F);
            this.lblKostenschaetzungGebaeude.Name = "lblKostenschaetzungGebaeude";
            this.lblKostenschaetzungGebaeude.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblKostenschaetzungGebaeude.SizeF = new System.Drawing.SizeF(1500F, 55F);
            this.lblKostenschaetzungGebaeude.StylePriority.UseFont = false;
            this.lblKostenschaetzungGebaeude.Text = "KOSTENSCHÄTZUNG - Sondergebäude Nr. {0} -";
            // 
            // xrLine2
            // 
            this.xrLine2.Dpi = 254F;
            this.xrLine2.LineWidth = 3;
            this.xrLine2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrLine2.Name = "xrLine2";
            this.xrLine2.SizeF = new System.Drawing.SizeF(1727F, 10F);
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 254F;
            this.BottomMargin.HeightF = 127F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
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
            // lblFusszeileLu
            // 
            this.lblFusszeileLu.CanGrow = false;
            this.lblFusszeileLu.Dpi = 254F;
            this.lblFusszeileLu.LocationFloat = new DevExpress.Utils.PointFloat(0F, 84.99998F);
            this.lblFusszeileLu.Name = "lblFusszeileLu";
            this.lblFusszeileLu.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFusszeileLu.SizeF = new System.Drawing.SizeF(1428F, 40F);
            this.lblFusszeileLu.StylePriority.UseTextAlignment = false;
            this.lblFusszeileLu.Text = "Ehem. US-Liegenschaft HD, ...";
            this.lblFusszeileLu.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblFusszeileLo
            // 
            this.lblFusszeileLo.Dpi = 254F;
            this.lblFusszeileLo.LocationFloat = new DevExpress.Utils.PointFloat(0F, 30.00011F);
            this.lblFusszeileLo.Name = "lblFusszeileLo";
            this.lblFusszeileLo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFusszeileLo.SizeF = new System.Drawing.SizeF(400F, 40F);
            this.lblFusszeileLo.StylePriority.UseTextAlignment = false;
            this.lblFusszeileLo.Text = "Bausubstanz (Phase 1)";
            this.lblFusszeileLo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLine1
            // 
            this.xrLine1.Dpi = 254F;
            this.xrLine1.LineWidth = 3;
            this.xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrLine1.Name = "xrLine1";
            this.xrLine1.SizeF = new System.Drawing.SizeF(1727F, 10F);
            // 
            // xrPageInfoFusszeile
            // 
            this.xrPageInfoFusszeile.Dpi = 254F;
            this.xrPageInfoFusszeile.Format = "Stand: {0:d}";
            this.xrPageInfoFusszeile.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 84.99999F);
            this.xrPageInfoFusszeile.Name = "xrPageInfoFusszeile";
            this.xrPageInfoFusszeile.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrPageInfoFusszeile.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            this.xrPageInfoFusszeile.SizeF = new System.Drawing.SizeF(299F, 40F);
            this.xrPageInfoFusszeile.PrintOnPage += new DevExpress.XtraReports.UI.PrintOnPageEventHandler(this.xrPageInfoFusszeile_PrintOnPage);
            // 
            // lblFusszeileRo
            // 
            this.lblFusszeileRo.Dpi = 254F;
            this.lblFusszeileRo.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 30.00019F);
            this.lblFusszeileRo.Multiline = true;
            this.lblFusszeileRo.Name = "lblFusszeileRo";
            this.lblFusszeileRo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFusszeileRo.SizeF = new System.Drawing.SizeF(298.9999F, 40F);
        }
    }
}
