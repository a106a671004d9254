namespace PRJ_RueckbauDIG_Bericht
{
    using System.Drawing;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using DevExpress.XtraReports.UI;

    public partial class ReportAnlage3_KostenschaetzungSondergebaeude : DevExpress.XtraReports.UI.XtraReport, IReportAnlage3_Kostenschaetzung
    {
        private void InitializeComponentPart2()
        {
            ((XRControl)(this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten)).SizeF = new System.Drawing.SizeF(223F, 50F);
            ((XRControl)(this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten)).Text = "0 €";
            ((XRControl)(this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            ((XRControl)(this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten)).BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten_BeforePrint);
            // 
            // xrLabel71
            // 
            ((XRControl)(this.xrLabel71)).Dpi = 254F;
            ((XRControl)(this.xrLabel71)).Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            ((XRControl)(this.xrLabel71)).LocationFloat = new DevExpress.Utils.PointFloat(1502.311F, 49.99997F);
            ((XRControl)(this.xrLabel71)).Name = "xrLabel71";
            ((XRControl)(this.xrLabel71)).Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            ((XRControl)(this.xrLabel71)).SizeF = new System.Drawing.SizeF(223F, 40F);
            ((XRControl)(this.xrLabel71)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel71)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel71)).Text = "Kosten [€]";
            ((XRControl)(this.xrLabel71)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblRBSonstigeKostenKostenSummeDaten
            // 
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).CanGrow = false;
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).Dpi = 254F;
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).LocationFloat = new DevExpress.Utils.PointFloat(1504F, 450F);
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).Name = "lblRBSonstigeKostenKostenSummeDaten";
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).SizeF = new System.Drawing.SizeF(221.3099F, 50F);
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).Text = "0 €";
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            ((XRControl)(this.lblRBSonstigeKostenKostenSummeDaten)).BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblRBSonstigeKostenKostenSummeDaten_BeforePrint);
            // 
            // xrLabel82
            // 
            ((XRControl)(this.xrLabel82)).Dpi = 254F;
            ((XRControl)(this.xrLabel82)).LocationFloat = new DevExpress.Utils.PointFloat(776.12F, 450F);
            ((XRControl)(this.xrLabel82)).Name = "xrLabel82";
            ((XRControl)(this.xrLabel82)).Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 29, 0, 0, 254F);
            ((XRControl)(this.xrLabel82)).SizeF = new System.Drawing.SizeF(723.8795F, 49.99976F);
            ((XRControl)(this.xrLabel82)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel82)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel82)).Text = "Kosten Sonstiges- gesamt - [€]  ";
            ((XRControl)(this.xrLabel82)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel45
            // 
            ((XRControl)(this.xrLabel45)).Borders = DevExpress.XtraPrinting.BorderSide.None;
            ((XRControl)(this.xrLabel45)).Dpi = 254F;
            ((XRControl)(this.xrLabel45)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel45)).LocationFloat = new DevExpress.Utils.PointFloat(1201.75F, 90.00032F);
            ((XRControl)(this.xrLabel45)).Name = "xrLabel45";
            ((XRControl)(this.xrLabel45)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.xrLabel45)).SizeF = new System.Drawing.SizeF(224.0005F, 50F);
            ((XRControl)(this.xrLabel45)).StylePriority.UseBorders = false;
            ((XRControl)(this.xrLabel45)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel45)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel45)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel45)).Text = "pauschal";
            ((XRControl)(this.xrLabel45)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel72
            // 
            ((XRControl)(this.xrLabel72)).Dpi = 254F;
            ((XRControl)(this.xrLabel72)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel72)).LocationFloat = new DevExpress.Utils.PointFloat(1425.751F, 90.00032F);
            ((XRControl)(this.xrLabel72)).Name = "xrLabel72";
            ((XRControl)(this.xrLabel72)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel72)).SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            ((XRControl)(this.xrLabel72)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel72)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel72)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel72)).Text = "=";
            ((XRControl)(this.xrLabel72)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // pnlESKEntkernt
            // 
            ((XRControl)(this.pnlESKEntkernt)).Controls.AddRange(new XRControl[]
            {
            this.xrLabel17,
            this.xrLabel11,
            this.lblEntsorgungRestabfallKostenDaten,
            this.lblEntsorgungRestabfallEinheitspreisDaten,
            this.lblEntsorgungRestabfallBauabfallDaten,
            this.xrLabel3,
            this.xrLabel46,
            this.lblEntsorgungProblemstoffeKostenDaten,
            this.xrLabel43,
            this.xrLabel41,
            this.xrLabel36,
            this.lblEntsorgungStahlMetalleBauabfallDaten,
            this.lblEntsorgungStahlMetalleEinheitspreisDaten,
            this.lblEntsorgungStahlMetalleKostenDaten,
            this.xrLabel32,
            this.xrLabel31,
            this.xrLabel30,
            this.xrLabel29,
            this.lblEntsorgungHolzKostenDaten,
            this.lblEntsorgungHolzEinheitspreisDaten,
            this.lblEntsorgungHolzBauabfallDaten,
            this.xrLabel25,
            this.xrLabel20,
            this.lblEntsorgungZiegelBauabfallDaten,
            this.lblEntsorgungZiegelEinheitspreisDaten,
            this.lblEntsorgungZiegelKostenDaten,
            this.xrLabel16,
            this.xrLabel15,
            this.xrLabel14,
            this.xrLabel13,
            this.lblEntsorgungBetonKostenDaten,
            this.lblEntsorgungBetonEinheitspreisDaten,
            this.lblEntsorgungBetonBauabfallDaten,
            this.xrLabel9,
            this.xrLabel6,
            this.xrLabel5,
            this.xrLabel4,
            this.lblQuellenAngabe,
            this.tblGebaeudetyp,
            this.lblBasiswerte,
            this.lblESKEntkerntUeberschrift,
            this.xrLabel12,
            this.lblKostenEntsorgungRohbauDaten});
            ((XRControl)(this.pnlESKEntkernt)).Dpi = 254F;
            ((XRControl)(this.pnlESKEntkernt)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 669F);
            ((XRControl)(this.pnlESKEntkernt)).Name = "pnlESKEntkernt";
            ((XRControl)(this.pnlESKEntkernt)).SizeF = new System.Drawing.SizeF(1727F, 1250F);
            // 
            // xrLabel17
            // 
            ((XRControl)(this.xrLabel17)).Dpi = 254F;
            ((XRControl)(this.xrLabel17)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel17)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 1025F);
            ((XRControl)(this.xrLabel17)).Name = "xrLabel17";
            ((XRControl)(this.xrLabel17)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel17)).SizeF = new System.Drawing.SizeF(899.9992F, 49.99988F);
            ((XRControl)(this.xrLabel17)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel17)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel17)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel17)).Text = "Entsorgung Restabfall / Sonstiges";
            ((XRControl)(this.xrLabel17)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel11
            // 
            ((XRControl)(this.xrLabel11)).Dpi = 254F;
            ((XRControl)(this.xrLabel11)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel11)).LocationFloat = new DevExpress.Utils.PointFloat(1123.999F, 1025F);
            ((XRControl)(this.xrLabel11)).Name = "xrLabel11";
            ((XRControl)(this.xrLabel11)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel11)).SizeF = new System.Drawing.SizeF(75.99915F, 50F);
            ((XRControl)(this.xrLabel11)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel11)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel11)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel11)).Text = "x";
            ((XRControl)(this.xrLabel11)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblEntsorgungRestabfallKostenDaten
            // 
            ((XRControl)(this.lblEntsorgungRestabfallKostenDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungRestabfallKostenDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungRestabfallKostenDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungRestabfallKostenDaten)).LocationFloat = new DevExpress.Utils.PointFloat(1504.688F, 1025F);
            ((XRControl)(this.lblEntsorgungRestabfallKostenDaten)).Name = "lblEntsorgungRestabfallKostenDaten";
            ((XRControl)(this.lblEntsorgungRestabfallKostenDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungRestabfallKostenDaten)).SizeF = new System.Drawing.SizeF(221.3109F, 50F);
            ((XRControl)(this.lblEntsorgungRestabfallKostenDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungRestabfallKostenDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungRestabfallKostenDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungRestabfallKostenDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungRestabfallKostenDaten)).Text = "0 €";
            ((XRControl)(this.lblEntsorgungRestabfallKostenDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungRestabfallEinheitspreisDaten
            // 
            ((XRControl)(this.lblEntsorgungRestabfallEinheitspreisDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungRestabfallEinheitspreisDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungRestabfallEinheitspreisDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungRestabfallEinheitspreisDaten)).LocationFloat = new DevExpress.Utils.PointFloat(1201.749F, 1025F);
            ((XRControl)(this.lblEntsorgungRestabfallEinheitspreisDaten)).Name = "lblEntsorgungRestabfallEinheitspreisDaten";
            ((XRControl)(this.lblEntsorgungRestabfallEinheitspreisDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungRestabfallEinheitspreisDaten)).SizeF = new System.Drawing.SizeF(222.2498F, 49.99988F);
            ((XRControl)(this.lblEntsorgungRestabfallEinheitspreisDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungRestabfallEinheitspreisDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungRestabfallEinheitspreisDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungRestabfallEinheitspreisDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungRestabfallEinheitspreisDaten)).Text = "0 €";
            ((XRControl)(this.lblEntsorgungRestabfallEinheitspreisDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungRestabfallBauabfallDaten
            // 
            ((XRControl)(this.lblEntsorgungRestabfallBauabfallDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungRestabfallBauabfallDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungRestabfallBauabfallDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungRestabfallBauabfallDaten)).LocationFloat = new DevExpress.Utils.PointFloat(899.9993F, 1025F);
            ((XRControl)(this.lblEntsorgungRestabfallBauabfallDaten)).Name = "lblEntsorgungRestabfallBauabfallDaten";
            ((XRControl)(this.lblEntsorgungRestabfallBauabfallDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungRestabfallBauabfallDaten)).SizeF = new System.Drawing.SizeF(223.9973F, 50F);
            ((XRControl)(this.lblEntsorgungRestabfallBauabfallDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungRestabfallBauabfallDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungRestabfallBauabfallDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungRestabfallBauabfallDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungRestabfallBauabfallDaten)).Text = "0";
            ((XRControl)(this.lblEntsorgungRestabfallBauabfallDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel3
            // 
            ((XRControl)(this.xrLabel3)).Dpi = 254F;
            ((XRControl)(this.xrLabel3)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel3)).LocationFloat = new DevExpress.Utils.PointFloat(1426.559F, 1025F);
            ((XRControl)(this.xrLabel3)).Name = "xrLabel3";
            ((XRControl)(this.xrLabel3)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel3)).SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            ((XRControl)(this.xrLabel3)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel3)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel3)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel3)).Text = "=";
            ((XRControl)(this.xrLabel3)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel46
            // 
            ((XRControl)(this.xrLabel46)).Dpi = 254F;
            ((XRControl)(this.xrLabel46)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel46)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 1095F);
            ((this.xrLabel46)).Multiline = true;
            ((XRControl)(this.xrLabel46)).Name = "xrLabel46";
            ((XRControl)(this.xrLabel46)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel46)).SizeF = new System.Drawing.SizeF(950F, 50.00012F);
            ((XRControl)(this.xrLabel46)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel46)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel46)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel46)).Text = "Entsorgung Problemstoffe im Rohbau (Gefährliche Abfallstoffe)";
            ((XRControl)(this.xrLabel46)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblEntsorgungProblemstoffeKostenDaten
            // 
            ((XRControl)(this.lblEntsorgungProblemstoffeKostenDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungProblemstoffeKostenDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungProblemstoffeKostenDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungProblemstoffeKostenDaten)).LocationFloat = new DevExpress.Utils.PointFloat(1504.688F, 1095F);
            ((XRControl)(this.lblEntsorgungProblemstoffeKostenDaten)).Name = "lblEntsorgungProblemstoffeKostenDaten";
            ((XRControl)(this.lblEntsorgungProblemstoffeKostenDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungProblemstoffeKostenDaten)).SizeF = new System.Drawing.SizeF(222F, 50F);
            ((XRControl)(this.lblEntsorgungProblemstoffeKostenDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungProblemstoffeKostenDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungProblemstoffeKostenDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungProblemstoffeKostenDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungProblemstoffeKostenDaten)).Text = "0 €";
            ((XRControl)(this.lblEntsorgungProblemstoffeKostenDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel43
            // 
            ((XRControl)(this.xrLabel43)).Borders = DevExpress.XtraPrinting.BorderSide.None;
            ((XRControl)(this.xrLabel43)).Dpi = 254F;
            ((XRControl)(this.xrLabel43)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel43)).LocationFloat = new DevExpress.Utils.PointFloat(1199.997F, 1095F);
            ((XRControl)(this.xrLabel43)).Name = "xrLabel43";
            ((XRControl)(this.xrLabel43)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.xrLabel43)).SizeF = new System.Drawing.SizeF(224.0005F, 50F);
            ((XRControl)(this.xrLabel43)).StylePriority.UseBorders = false;
            ((XRControl)(this.xrLabel43)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel43)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel43)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel43)).Text = "pauschal";
            ((XRControl)(this.xrLabel43)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel41
            // 
            ((XRControl)(this.xrLabel41)).Dpi = 254F;
            ((XRControl)(this.xrLabel41)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel41)).LocationFloat = new DevExpress.Utils.PointFloat(1425.749F, 1095F);
            ((XRControl)(this.xrLabel41)).Name = "xrLabel41";
            ((XRControl)(this.xrLabel41)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel41)).SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            ((XRControl)(this.xrLabel41)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel41)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel41)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel41)).Text = "=";
            ((XRControl)(this.xrLabel41)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel36
            // 
            ((XRControl)(this.xrLabel36)).Dpi = 254F;
            ((XRControl)(this.xrLabel36)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel36)).LocationFloat = new DevExpress.Utils.PointFloat(1425.747F, 954.9999F);
            ((XRControl)(this.xrLabel36)).Name = "xrLabel36";
            ((XRControl)(this.xrLabel36)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel36)).SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            ((XRControl)(this.xrLabel36)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel36)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel36)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel36)).Text = "=";
            ((XRControl)(this.xrLabel36)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblEntsorgungStahlMetalleBauabfallDaten
            // 
            ((XRControl)(this.lblEntsorgungStahlMetalleBauabfallDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungStahlMetalleBauabfallDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungStahlMetalleBauabfallDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungStahlMetalleBauabfallDaten)).LocationFloat = new DevExpress.Utils.PointFloat(900.0007F, 954.9999F);
            ((XRControl)(this.lblEntsorgungStahlMetalleBauabfallDaten)).Name = "lblEntsorgungStahlMetalleBauabfallDaten";
            ((XRControl)(this.lblEntsorgungStahlMetalleBauabfallDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungStahlMetalleBauabfallDaten)).SizeF = new System.Drawing.SizeF(223.9961F, 50F);
            ((XRControl)(this.lblEntsorgungStahlMetalleBauabfallDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungStahlMetalleBauabfallDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungStahlMetalleBauabfallDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungStahlMetalleBauabfallDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungStahlMetalleBauabfallDaten)).Text = "0";
            ((XRControl)(this.lblEntsorgungStahlMetalleBauabfallDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungStahlMetalleEinheitspreisDaten
            // 
            ((XRControl)(this.lblEntsorgungStahlMetalleEinheitspreisDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungStahlMetalleEinheitspreisDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungStahlMetalleEinheitspreisDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungStahlMetalleEinheitspreisDaten)).LocationFloat = new DevExpress.Utils.PointFloat(1202.37F, 954.9999F);
            ((XRControl)(this.lblEntsorgungStahlMetalleEinheitspreisDaten)).Name = "lblEntsorgungStahlMetalleEinheitspreisDaten";
            ((XRControl)(this.lblEntsorgungStahlMetalleEinheitspreisDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungStahlMetalleEinheitspreisDaten)).SizeF = new System.Drawing.SizeF(221.6271F, 50F);
            ((XRControl)(this.lblEntsorgungStahlMetalleEinheitspreisDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungStahlMetalleEinheitspreisDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungStahlMetalleEinheitspreisDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungStahlMetalleEinheitspreisDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungStahlMetalleEinheitspreisDaten)).Text = "0 €";
            ((XRControl)(this.lblEntsorgungStahlMetalleEinheitspreisDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungStahlMetalleKostenDaten
            // 
            ((XRControl)(this.lblEntsorgungStahlMetalleKostenDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungStahlMetalleKostenDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungStahlMetalleKostenDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungStahlMetalleKostenDaten)).LocationFloat = new DevExpress.Utils.PointFloat(1503.687F, 954.9999F);
            ((XRControl)(this.lblEntsorgungStahlMetalleKostenDaten)).Name = "lblEntsorgungStahlMetalleKostenDaten";
            ((XRControl)(this.lblEntsorgungStahlMetalleKostenDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungStahlMetalleKostenDaten)).SizeF = new System.Drawing.SizeF(223F, 50F);
            ((XRControl)(this.lblEntsorgungStahlMetalleKostenDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungStahlMetalleKostenDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungStahlMetalleKostenDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungStahlMetalleKostenDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungStahlMetalleKostenDaten)).Text = "0 €";
            ((XRControl)(this.lblEntsorgungStahlMetalleKostenDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel32
            // 
            ((XRControl)(this.xrLabel32)).Dpi = 254F;
            ((XRControl)(this.xrLabel32)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel32)).LocationFloat = new DevExpress.Utils.PointFloat(1123.997F, 954.9999F);
            ((XRControl)(this.xrLabel32)).Name = "xrLabel32";
            ((XRControl)(this.xrLabel32)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel32)).SizeF = new System.Drawing.SizeF(75.99915F, 50F);
            ((XRControl)(this.xrLabel32)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel32)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel32)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel32)).Text = "x";
            ((XRControl)(this.xrLabel32)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel31
            // 
            ((XRControl)(this.xrLabel31)).Dpi = 254F;
            ((XRControl)(this.xrLabel31)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel31)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 955F);
            ((XRControl)(this.xrLabel31)).Name = "xrLabel31";
            ((XRControl)(this.xrLabel31)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel31)).SizeF = new System.Drawing.SizeF(899.9998F, 49.99988F);
            ((XRControl)(this.xrLabel31)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel31)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel31)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel31)).Text = "Entsorgung Stahl/Metalle";
            ((XRControl)(this.xrLabel31)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel30
            // 
            ((XRControl)(this.xrLabel30)).Dpi = 254F;
            ((XRControl)(this.xrLabel30)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel30)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 885F);
            ((XRControl)(this.xrLabel30)).Name = "xrLabel30";
            ((XRControl)(this.xrLabel30)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel30)).SizeF = new System.Drawing.SizeF(899.9998F, 49.99988F);
            ((XRControl)(this.xrLabel30)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel30)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel30)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel30)).Text = "Entsorgung Holz";
            ((XRControl)(this.xrLabel30)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel29
            // 
            ((XRControl)(this.xrLabel29)).Dpi = 254F;
            ((XRControl)(this.xrLabel29)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel29)).LocationFloat = new DevExpress.Utils.PointFloat(1124F, 885.0001F);
            ((XRControl)(this.xrLabel29)).Name = "xrLabel29";
            ((XRControl)(this.xrLabel29)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel29)).SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            ((XRControl)(this.xrLabel29)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel29)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel29)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel29)).Text = "x";
            ((XRControl)(this.xrLabel29)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblEntsorgungHolzKostenDaten
            // 
            ((XRControl)(this.lblEntsorgungHolzKostenDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungHolzKostenDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungHolzKostenDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungHolzKostenDaten)).LocationFloat = new DevExpress.Utils.PointFloat(1503.69F, 885.0001F);
            ((XRControl)(this.lblEntsorgungHolzKostenDaten)).Name = "lblEntsorgungHolzKostenDaten";
            ((XRControl)(this.lblEntsorgungHolzKostenDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungHolzKostenDaten)).SizeF = new System.Drawing.SizeF(223F, 50F);
            ((XRControl)(this.lblEntsorgungHolzKostenDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungHolzKostenDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungHolzKostenDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungHolzKostenDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungHolzKostenDaten)).Text = "0 €";
            ((XRControl)(this.lblEntsorgungHolzKostenDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungHolzEinheitspreisDaten
            // 
            ((XRControl)(this.lblEntsorgungHolzEinheitspreisDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungHolzEinheitspreisDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungHolzEinheitspreisDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungHolzEinheitspreisDaten)).LocationFloat = new DevExpress.Utils.PointFloat(1202F, 885.0001F);
            ((XRControl)(this.lblEntsorgungHolzEinheitspreisDaten)).Name = "lblEntsorgungHolzEinheitspreisDaten";
            ((XRControl)(this.lblEntsorgungHolzEinheitspreisDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungHolzEinheitspreisDaten)).SizeF = new System.Drawing.SizeF(221.9999F, 50F);
            ((XRControl)(this.lblEntsorgungHolzEinheitspreisDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungHolzEinheitspreisDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungHolzEinheitspreisDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungHolzEinheitspreisDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungHolzEinheitspreisDaten)).Text = "0 €";
            ((XRControl)(this.lblEntsorgungHolzEinheitspreisDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungHolzBauabfallDaten
            // 
            ((XRControl)(this.lblEntsorgungHolzBauabfallDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungHolzBauabfallDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungHolzBauabfallDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungHolzBauabfallDaten)).LocationFloat = new DevExpress.Utils.PointFloat(900.0002F, 885.0001F);
            ((XRControl)(this.lblEntsorgungHolzBauabfallDaten)).Name = "lblEntsorgungHolzBauabfallDaten";
            ((XRControl)(this.lblEntsorgungHolzBauabfallDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungHolzBauabfallDaten)).SizeF = new System.Drawing.SizeF(223.9977F, 50F);
            ((XRControl)(this.lblEntsorgungHolzBauabfallDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungHolzBauabfallDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungHolzBauabfallDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungHolzBauabfallDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungHolzBauabfallDaten)).Text = "0";
            ((XRControl)(this.lblEntsorgungHolzBauabfallDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel25
            // 
            ((XRControl)(this.xrLabel25)).Dpi = 254F;
            ((XRControl)(this.xrLabel25)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel25)).LocationFloat = new DevExpress.Utils.PointFloat(1424F, 885.0001F);
            ((XRControl)(this.xrLabel25)).Name = "xrLabel25";
            ((XRControl)(this.xrLabel25)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel25)).SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            ((XRControl)(this.xrLabel25)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel25)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel25)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel25)).Text = "=";
            ((XRControl)(this.xrLabel25)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel20
            // 
            ((XRControl)(this.xrLabel20)).Dpi = 254F;
            ((XRControl)(this.xrLabel20)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel20)).LocationFloat = new DevExpress.Utils.PointFloat(1425.747F, 815.0001F);
            ((XRControl)(this.xrLabel20)).Name = "xrLabel20";
            ((XRControl)(this.xrLabel20)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel20)).SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            ((XRControl)(this.xrLabel20)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel20)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel20)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel20)).Text = "=";
            ((XRControl)(this.xrLabel20)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblEntsorgungZiegelBauabfallDaten
            // 
            ((XRControl)(this.lblEntsorgungZiegelBauabfallDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungZiegelBauabfallDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungZiegelBauabfallDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungZiegelBauabfallDaten)).LocationFloat = new DevExpress.Utils.PointFloat(900.0007F, 815.0001F);
            ((XRControl)(this.lblEntsorgungZiegelBauabfallDaten)).Name = "lblEntsorgungZiegelBauabfallDaten";
            ((XRControl)(this.lblEntsorgungZiegelBauabfallDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungZiegelBauabfallDaten)).SizeF = new System.Drawing.SizeF(223.9965F, 50F);
            ((XRControl)(this.lblEntsorgungZiegelBauabfallDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungZiegelBauabfallDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungZiegelBauabfallDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungZiegelBauabfallDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungZiegelBauabfallDaten)).Text = "0";
            ((XRControl)(this.lblEntsorgungZiegelBauabfallDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungZiegelEinheitspreisDaten
            // 
            ((XRControl)(this.lblEntsorgungZiegelEinheitspreisDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungZiegelEinheitspreisDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungZiegelEinheitspreisDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungZiegelEinheitspreisDaten)).LocationFloat = new DevExpress.Utils.PointFloat(1201.747F, 815.0001F);
            ((XRControl)(this.lblEntsorgungZiegelEinheitspreisDaten)).Name = "lblEntsorgungZiegelEinheitspreisDaten";
            ((XRControl)(this.lblEntsorgungZiegelEinheitspreisDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungZiegelEinheitspreisDaten)).SizeF = new System.Drawing.SizeF(222.2526F, 50F);
            ((XRControl)(this.lblEntsorgungZiegelEinheitspreisDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungZiegelEinheitspreisDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungZiegelEinheitspreisDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungZiegelEinheitspreisDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungZiegelEinheitspreisDaten)).Text = "0 €";
            ((XRControl)(this.lblEntsorgungZiegelEinheitspreisDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungZiegelKostenDaten
            // 
            ((XRControl)(this.lblEntsorgungZiegelKostenDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungZiegelKostenDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungZiegelKostenDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungZiegelKostenDaten)).LocationFloat = new DevExpress.Utils.PointFloat(1503.687F, 815.0001F);
            ((XRControl)(this.lblEntsorgungZiegelKostenDaten)).Name = "lblEntsorgungZiegelKostenDaten";
            ((XRControl)(this.lblEntsorgungZiegelKostenDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungZiegelKostenDaten)).SizeF = new System.Drawing.SizeF(223F, 50F);
            ((XRControl)(this.lblEntsorgungZiegelKostenDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungZiegelKostenDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungZiegelKostenDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungZiegelKostenDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungZiegelKostenDaten)).Text = "0 €";
            ((XRControl)(this.lblEntsorgungZiegelKostenDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel16
            // 
            ((XRControl)(this.xrLabel16)).Dpi = 254F;
            ((XRControl)(this.xrLabel16)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel16)).LocationFloat = new DevExpress.Utils.PointFloat(1123.997F, 815.0001F);
            ((XRControl)(this.xrLabel16)).Name = "xrLabel16";
            ((XRControl)(this.xrLabel16)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel16)).SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            ((XRControl)(this.xrLabel16)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel16)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel16)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel16)).Text = "x";
            ((XRControl)(this.xrLabel16)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel15
            // 
            ((XRControl)(this.xrLabel15)).Dpi = 254F;
            ((XRControl)(this.xrLabel15)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel15)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 815F);
            ((XRControl)(this.xrLabel15)).Name = "xrLabel15";
            ((XRControl)(this.xrLabel15)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel15)).SizeF = new System.Drawing.SizeF(899.9996F, 50F);
            ((XRControl)(this.xrLabel15)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel15)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel15)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel15)).Text = "Entsorgung Ziegel";
            ((XRControl)(this.xrLabel15)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel14
            // 
            ((XRControl)(this.xrLabel14)).Dpi = 254F;
            ((XRControl)(this.xrLabel14)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel14)).LocationFloat = new DevExpress.Utils.PointFloat(1427.183F, 744.9999F);
            ((XRControl)(this.xrLabel14)).Name = "xrLabel14";
            ((XRControl)(this.xrLabel14)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel14)).SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            ((XRControl)(this.xrLabel14)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel14)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel14)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel14)).Text = "=";
            ((XRControl)(this.xrLabel14)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel13
            // 
            ((XRControl)(this.xrLabel13)).Dpi = 254F;
            ((XRControl)(this.xrLabel13)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.xrLabel13)).LocationFloat = new DevExpress.Utils.PointFloat(1124.623F, 744.9999F);
            ((XRControl)(this.xrLabel13)).Name = "xrLabel13";
            ((XRControl)(this.xrLabel13)).Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            ((XRControl)(this.xrLabel13)).SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            ((XRControl)(this.xrLabel13)).StylePriority.UseFont = false;
            ((XRControl)(this.xrLabel13)).StylePriority.UsePadding = false;
            ((XRControl)(this.xrLabel13)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.xrLabel13)).Text = "x";
            ((XRControl)(this.xrLabel13)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblEntsorgungBetonKostenDaten
            // 
            ((XRControl)(this.lblEntsorgungBetonKostenDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungBetonKostenDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungBetonKostenDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungBetonKostenDaten)).LocationFloat = new DevExpress.Utils.PointFloat(1504.313F, 744.9999F);
            ((XRControl)(this.lblEntsorgungBetonKostenDaten)).Name = "lblEntsorgungBetonKostenDaten";
            ((XRControl)(this.lblEntsorgungBetonKostenDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungBetonKostenDaten)).SizeF = new System.Drawing.SizeF(220.6866F, 50F);
            ((XRControl)(this.lblEntsorgungBetonKostenDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungBetonKostenDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungBetonKostenDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungBetonKostenDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungBetonKostenDaten)).Text = "0 €";
            ((XRControl)(this.lblEntsorgungBetonKostenDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungBetonEinheitspreisDaten
            // 
            ((XRControl)(this.lblEntsorgungBetonEinheitspreisDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungBetonEinheitspreisDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungBetonEinheitspreisDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            ((XRControl)(this.lblEntsorgungBetonEinheitspreisDaten)).LocationFloat = new DevExpress.Utils.PointFloat(1202.373F, 744.9999F);
            ((XRControl)(this.lblEntsorgungBetonEinheitspreisDaten)).Name = "lblEntsorgungBetonEinheitspreisDaten";
            ((XRControl)(this.lblEntsorgungBetonEinheitspreisDaten)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            ((XRControl)(this.lblEntsorgungBetonEinheitspreisDaten)).SizeF = new System.Drawing.SizeF(221.6271F, 50F);
            ((XRControl)(this.lblEntsorgungBetonEinheitspreisDaten)).StylePriority.UseBorders = false;
            ((XRControl)(this.lblEntsorgungBetonEinheitspreisDaten)).StylePriority.UseFont = false;
            ((XRControl)(this.lblEntsorgungBetonEinheitspreisDaten)).StylePriority.UsePadding = false;
            ((XRControl)(this.lblEntsorgungBetonEinheitspreisDaten)).StylePriority.UseTextAlignment = false;
            ((XRControl)(this.lblEntsorgungBetonEinheitspreisDaten)).Text = "0 €";
            ((XRControl)(this.lblEntsorgungBetonEinheitspreisDaten)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungBetonBauabfallDaten
            // 
            ((XRControl)(this.lblEntsorgungBetonBauabfallDaten)).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((XRControl)(this.lblEntsorgungBetonBauabfallDaten)).Dpi = 254F;
            ((XRControl)(this.lblEntsorgungBetonBauabfallDaten)).Font = new DevExpress.Drawing.DXFont("Arial", 9F);
        }
    }
}
