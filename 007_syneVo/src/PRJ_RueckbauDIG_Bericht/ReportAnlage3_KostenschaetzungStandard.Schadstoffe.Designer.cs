namespace PRJ_RueckbauDIG_Bericht
{
    partial class ReportAnlage3_KostenschaetzungStandard
    {
        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponentPart5()
        {

            this.xrLabel54.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel49
            // 
            this.xrLabel49.Dpi = 254F;
            this.xrLabel49.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel49.LocationFloat = new DevExpress.Utils.PointFloat(1600.62F, 90F);
            this.xrLabel49.Name = "xrLabel49";
            this.xrLabel49.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel49.SizeF = new System.Drawing.SizeF(224F, 80F);
            this.xrLabel49.StylePriority.UseFont = false;
            this.xrLabel49.StylePriority.UsePadding = false;
            this.xrLabel49.StylePriority.UseTextAlignment = false;
            this.xrLabel49.Text = "Kosten [€]";
            this.xrLabel49.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel61
            // 
            this.xrLabel61.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel61.Dpi = 254F;
            this.xrLabel61.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrLabel61.LocationFloat = new DevExpress.Utils.PointFloat(10F, 0F);
            this.xrLabel61.Name = "xrLabel61";
            this.xrLabel61.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel61.SizeF = new System.Drawing.SizeF(80F, 50F);
            this.xrLabel61.StylePriority.UseBackColor = false;
            this.xrLabel61.StylePriority.UseFont = false;
            this.xrLabel61.StylePriority.UseTextAlignment = false;
            this.xrLabel61.Text = "A2";
            this.xrLabel61.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // GroupFooter1
            // 
            this.GroupFooter1.Controls.AddRange( new DevExpress.XtraReports.UI.XRControl[] {
            this.lblESKEntkernungKostenSummeDaten,
            this.xrLabel55} );
            this.GroupFooter1.Dpi = 254F;
            this.GroupFooter1.GroupUnion = DevExpress.XtraReports.UI.GroupFooterUnion.WithLastDetail;
            this.GroupFooter1.HeightF = 75F;
            this.GroupFooter1.Name = "GroupFooter1";
            // 
            // lblESKEntkernungKostenSummeDaten
            // 
            this.lblESKEntkernungKostenSummeDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblESKEntkernungKostenSummeDaten.CanGrow = false;
            this.lblESKEntkernungKostenSummeDaten.Dpi = 254F;
            this.lblESKEntkernungKostenSummeDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblESKEntkernungKostenSummeDaten.LocationFloat = new DevExpress.Utils.PointFloat(1604F, 0F);
            this.lblESKEntkernungKostenSummeDaten.Name = "lblESKEntkernungKostenSummeDaten";
            this.lblESKEntkernungKostenSummeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblESKEntkernungKostenSummeDaten.SizeF = new System.Drawing.SizeF(222F, 50F);
            this.lblESKEntkernungKostenSummeDaten.StylePriority.UseBorders = false;
            this.lblESKEntkernungKostenSummeDaten.StylePriority.UseFont = false;
            this.lblESKEntkernungKostenSummeDaten.StylePriority.UseTextAlignment = false;
            this.lblESKEntkernungKostenSummeDaten.Text = "0 €";
            this.lblESKEntkernungKostenSummeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel55
            // 
            this.xrLabel55.Dpi = 254F;
            this.xrLabel55.LocationFloat = new DevExpress.Utils.PointFloat(874.37F, 0F);
            this.xrLabel55.Name = "xrLabel55";
            this.xrLabel55.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 29, 0, 0, 254F);
            this.xrLabel55.SizeF = new System.Drawing.SizeF(728.1947F, 50F);
            this.xrLabel55.StylePriority.UsePadding = false;
            this.xrLabel55.StylePriority.UseTextAlignment = false;
            this.xrLabel55.Text = "Kosten Entsorgung - Entkernung - [€]";
            this.xrLabel55.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // drESKGebaeudeschadstoffe
            // 
            this.drESKGebaeudeschadstoffe.Bands.AddRange( new DevExpress.XtraReports.UI.Band[] {
            this.dbESKGebaeudeschadstoffe,
            this.GroupHeader2,
            this.GroupFooter2} );
            this.drESKGebaeudeschadstoffe.Dpi = 254F;
            this.drESKGebaeudeschadstoffe.Level = 1;
            this.drESKGebaeudeschadstoffe.Name = "drESKGebaeudeschadstoffe";
            // 
            // dbESKGebaeudeschadstoffe
            // 
            this.dbESKGebaeudeschadstoffe.Controls.AddRange( new DevExpress.XtraReports.UI.XRControl[] {
            this.lblESKGebaeudeschadstoffeLfdNrDaten,
            this.lblESKGebaeudeschadstoffeAvvNrDaten,
            this.lblESKGebaeudeschadstoffeAbfallartDaten,
            this.lblESKGebaeudeschadstoffeBauabfallDaten,
            this.xrLabel44,
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten,
            this.xrLabel65,
            this.lblESKGebaeudeschadstoffeKostenDaten} );
            this.dbESKGebaeudeschadstoffe.Dpi = 254F;
            this.dbESKGebaeudeschadstoffe.HeightF = 75F;
            this.dbESKGebaeudeschadstoffe.Name = "dbESKGebaeudeschadstoffe";
            // 
            // lblESKGebaeudeschadstoffeLfdNrDaten
            // 
            this.lblESKGebaeudeschadstoffeLfdNrDaten.Dpi = 254F;
            this.lblESKGebaeudeschadstoffeLfdNrDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKGebaeudeschadstoffeLfdNrDaten.LocationFloat = new DevExpress.Utils.PointFloat(100F, 0F);
            this.lblESKGebaeudeschadstoffeLfdNrDaten.Name = "lblESKGebaeudeschadstoffeLfdNrDaten";
            this.lblESKGebaeudeschadstoffeLfdNrDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.lblESKGebaeudeschadstoffeLfdNrDaten.SizeF = new System.Drawing.SizeF(96F, 50F);
            this.lblESKGebaeudeschadstoffeLfdNrDaten.StylePriority.UseFont = false;
            this.lblESKGebaeudeschadstoffeLfdNrDaten.StylePriority.UsePadding = false;
            this.lblESKGebaeudeschadstoffeLfdNrDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGebaeudeschadstoffeLfdNrDaten.Text = "1";
            this.lblESKGebaeudeschadstoffeLfdNrDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblESKGebaeudeschadstoffeAvvNrDaten
            // 
            this.lblESKGebaeudeschadstoffeAvvNrDaten.Dpi = 254F;
            this.lblESKGebaeudeschadstoffeAvvNrDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKGebaeudeschadstoffeAvvNrDaten.LocationFloat = new DevExpress.Utils.PointFloat(196.62F, 0F);
            this.lblESKGebaeudeschadstoffeAvvNrDaten.Name = "lblESKGebaeudeschadstoffeAvvNrDaten";
            this.lblESKGebaeudeschadstoffeAvvNrDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.lblESKGebaeudeschadstoffeAvvNrDaten.SizeF = new System.Drawing.SizeF(138.3162F, 49.99976F);
            this.lblESKGebaeudeschadstoffeAvvNrDaten.StylePriority.UseFont = false;
            this.lblESKGebaeudeschadstoffeAvvNrDaten.StylePriority.UsePadding = false;
            this.lblESKGebaeudeschadstoffeAvvNrDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGebaeudeschadstoffeAvvNrDaten.Text = "avvnr";
            this.lblESKGebaeudeschadstoffeAvvNrDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblESKGebaeudeschadstoffeAbfallartDaten
            // 
            this.lblESKGebaeudeschadstoffeAbfallartDaten.Dpi = 254F;
            this.lblESKGebaeudeschadstoffeAbfallartDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKGebaeudeschadstoffeAbfallartDaten.KeepTogether = true;
            this.lblESKGebaeudeschadstoffeAbfallartDaten.LocationFloat = new DevExpress.Utils.PointFloat(336.18F, 0F);
            this.lblESKGebaeudeschadstoffeAbfallartDaten.Name = "lblESKGebaeudeschadstoffeAbfallartDaten";
            this.lblESKGebaeudeschadstoffeAbfallartDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.lblESKGebaeudeschadstoffeAbfallartDaten.SizeF = new System.Drawing.SizeF(663.6874F, 49.99976F);
            this.lblESKGebaeudeschadstoffeAbfallartDaten.StylePriority.UseFont = false;
            this.lblESKGebaeudeschadstoffeAbfallartDaten.StylePriority.UsePadding = false;
            this.lblESKGebaeudeschadstoffeAbfallartDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGebaeudeschadstoffeAbfallartDaten.Text = "abfallart";
            this.lblESKGebaeudeschadstoffeAbfallartDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblESKGebaeudeschadstoffeBauabfallDaten
            // 
            this.lblESKGebaeudeschadstoffeBauabfallDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblESKGebaeudeschadstoffeBauabfallDaten.Dpi = 254F;
            this.lblESKGebaeudeschadstoffeBauabfallDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKGebaeudeschadstoffeBauabfallDaten.LocationFloat = new DevExpress.Utils.PointFloat(999.9F, 0F);
            this.lblESKGebaeudeschadstoffeBauabfallDaten.Name = "lblESKGebaeudeschadstoffeBauabfallDaten";
            this.lblESKGebaeudeschadstoffeBauabfallDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblESKGebaeudeschadstoffeBauabfallDaten.SizeF = new System.Drawing.SizeF(224.0005F, 50F);
            this.lblESKGebaeudeschadstoffeBauabfallDaten.StylePriority.UseBorders = false;
            this.lblESKGebaeudeschadstoffeBauabfallDaten.StylePriority.UseFont = false;
            this.lblESKGebaeudeschadstoffeBauabfallDaten.StylePriority.UsePadding = false;
            this.lblESKGebaeudeschadstoffeBauabfallDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGebaeudeschadstoffeBauabfallDaten.Text = "0";
            this.lblESKGebaeudeschadstoffeBauabfallDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel44
            // 
            this.xrLabel44.Dpi = 254F;
            this.xrLabel44.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel44.LocationFloat = new DevExpress.Utils.PointFloat(1223.95F, 0F);
            this.xrLabel44.Name = "xrLabel44";
            this.xrLabel44.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel44.SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            this.xrLabel44.StylePriority.UseFont = false;
            this.xrLabel44.StylePriority.UsePadding = false;
            this.xrLabel44.StylePriority.UseTextAlignment = false;
            this.xrLabel44.Text = "x";
            this.xrLabel44.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblESKGebaeudeschadstoffeEinheitskostenDaten
            // 
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten.Dpi = 254F;
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1301F, 0F);
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten.Name = "lblESKGebaeudeschadstoffeEinheitskostenDaten";
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten.StylePriority.UseBorders = false;
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten.StylePriority.UseFont = false;
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten.StylePriority.UsePadding = false;
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten.Text = "0 €";
            this.lblESKGebaeudeschadstoffeEinheitskostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel65
            // 
            this.xrLabel65.Dpi = 254F;
            this.xrLabel65.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel65.LocationFloat = new DevExpress.Utils.PointFloat(1525F, 0F);
            this.xrLabel65.Name = "xrLabel65";
            this.xrLabel65.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel65.SizeF = new System.Drawing.SizeF(75F, 50F);
            this.xrLabel65.StylePriority.UseFont = false;
            this.xrLabel65.StylePriority.UsePadding = false;
            this.xrLabel65.StylePriority.UseTextAlignment = false;
            this.xrLabel65.Text = "=";
            this.xrLabel65.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblESKGebaeudeschadstoffeKostenDaten
            // 
            this.lblESKGebaeudeschadstoffeKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblESKGebaeudeschadstoffeKostenDaten.Dpi = 254F;
            this.lblESKGebaeudeschadstoffeKostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKGebaeudeschadstoffeKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1600F, 0F);
            this.lblESKGebaeudeschadstoffeKostenDaten.Name = "lblESKGebaeudeschadstoffeKostenDaten";
            this.lblESKGebaeudeschadstoffeKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblESKGebaeudeschadstoffeKostenDaten.SizeF = new System.Drawing.SizeF(226F, 50F);
            this.lblESKGebaeudeschadstoffeKostenDaten.StylePriority.UseBorders = false;
            this.lblESKGebaeudeschadstoffeKostenDaten.StylePriority.UseFont = false;
            this.lblESKGebaeudeschadstoffeKostenDaten.StylePriority.UsePadding = false;
            this.lblESKGebaeudeschadstoffeKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGebaeudeschadstoffeKostenDaten.Text = "0 €";
            this.lblESKGebaeudeschadstoffeKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.lblESKGebaeudeschadstoffeKostenDaten.EvaluateBinding += new DevExpress.XtraReports.UI.BindingEventHandler( this.SetzeSummeKostenDetailReport );
            // 
            // GroupHeader2
            // 
            this.GroupHeader2.Controls.AddRange( new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel35,
            this.xrLabel67,
            this.xrLabel66,
            this.xrLabel42,
            this.xrLabel64,
            this.xrLabel63,
            this.xrLabel62,
            this.xrLabel70} );
            this.GroupHeader2.Dpi = 254F;
            this.GroupHeader2.GroupUnion = DevExpress.XtraReports.UI.GroupUnion.WithFirstDetail;
            this.GroupHeader2.HeightF = 170F;
            this.GroupHeader2.Name = "GroupHeader2";
            // 
            // xrLabel35
            // 
            this.xrLabel35.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel35.Dpi = 254F;
            this.xrLabel35.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrLabel35.LocationFloat = new DevExpress.Utils.PointFloat(100F, 0F);
            this.xrLabel35.Name = "xrLabel35";
            this.xrLabel35.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel35.SizeF = new System.Drawing.SizeF(1726F, 50F);
            this.xrLabel35.StylePriority.UseBackColor = false;
            this.xrLabel35.StylePriority.UseFont = false;
            this.xrLabel35.StylePriority.UseTextAlignment = false;
            this.xrLabel35.Text = "Entsorgungskosten Gebäudeschadstoffe (gefährliche Abfälle)";
            this.xrLabel35.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel67
            // 
            this.xrLabel67.Dpi = 254F;
            this.xrLabel67.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel67.LocationFloat = new DevExpress.Utils.PointFloat(100F, 90F);
            this.xrLabel67.Name = "xrLabel67";
            this.xrLabel67.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel67.SizeF = new System.Drawing.SizeF(96F, 80F);
            this.xrLabel67.StylePriority.UseFont = false;
            this.xrLabel67.StylePriority.UsePadding = false;
            this.xrLabel67.StylePriority.UseTextAlignment = false;
            this.xrLabel67.Text = "lfd. Nr.";
            this.xrLabel67.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel66
            // 
            this.xrLabel66.Dpi = 254F;
            this.xrLabel66.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel66.LocationFloat = new DevExpress.Utils.PointFloat(196.62F, 90F);
            this.xrLabel66.Name = "xrLabel66";
            this.xrLabel66.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel66.SizeF = new System.Drawing.SizeF(139.5511F, 80F);
            this.xrLabel66.StylePriority.UseFont = false;
            this.xrLabel66.StylePriority.UsePadding = false;
            this.xrLabel66.StylePriority.UseTextAlignment = false;
            this.xrLabel66.Text = "AVV-Nr.";
            this.xrLabel66.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel42
            // 
            this.xrLabel42.Dpi = 254F;
            this.xrLabel42.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel42.LocationFloat = new DevExpress.Utils.PointFloat(336.62F, 90F);
            this.xrLabel42.Name = "xrLabel42";
            this.xrLabel42.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel42.SizeF = new System.Drawing.SizeF(663.6874F, 80F);
            this.xrLabel42.StylePriority.UseFont = false;
            this.xrLabel42.StylePriority.UsePadding = false;
            this.xrLabel42.StylePriority.UseTextAlignment = false;
            this.xrLabel42.Text = "Abfallart";
            this.xrLabel42.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel64
            // 
            this.xrLabel64.Dpi = 254F;
            this.xrLabel64.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel64.LocationFloat = new DevExpress.Utils.PointFloat(1000.31F, 90F);
            this.xrLabel64.Name = "xrLabel64";
            this.xrLabel64.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel64.SizeF = new System.Drawing.SizeF(223.9999F, 80F);
            this.xrLabel64.StylePriority.UseFont = false;
            this.xrLabel64.StylePriority.UsePadding = false;
            this.xrLabel64.StylePriority.UseTextAlignment = false;
            this.xrLabel64.Text = "Bauabfall [t]";
            this.xrLabel64.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel63
            // 
            this.xrLabel63.Dpi = 254F;
            this.xrLabel63.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel63.LocationFloat = new DevExpress.Utils.PointFloat(1300.31F, 90F);
            this.xrLabel63.Name = "xrLabel63";
            this.xrLabel63.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel63.SizeF = new System.Drawing.SizeF(226F, 80F);
            this.xrLabel63.StylePriority.UseFont = false;
            this.xrLabel63.StylePriority.UsePadding = false;
            this.xrLabel63.StylePriority.UseTextAlignment = false;
            this.xrLabel63.Text = "Einheitskosten [€/t]";
            this.xrLabel63.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel62
            // 
            this.xrLabel62.Dpi = 254F;
            this.xrLabel62.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel62.LocationFloat = new DevExpress.Utils.PointFloat(1600F, 90F);
            this.xrLabel62.Name = "xrLabel62";
            this.xrLabel62.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel62.SizeF = new System.Drawing.SizeF(226F, 80F);
            this.xrLabel62.StylePriority.UseFont = false;
            this.xrLabel62.StylePriority.UsePadding = false;
            this.xrLabel62.StylePriority.UseTextAlignment = false;
            this.xrLabel62.Text = "Kosten [€]";
            this.xrLabel62.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel70
            // 
            this.xrLabel70.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel70.Dpi = 254F;
            this.xrLabel70.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrLabel70.LocationFloat = new DevExpress.Utils.PointFloat(10F, 0F);
            this.xrLabel70.Name = "xrLabel70";
            this.xrLabel70.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel70.SizeF = new System.Drawing.SizeF(80F, 50F);
            this.xrLabel70.StylePriority.UseBackColor = false;
            this.xrLabel70.StylePriority.UseFont = false;
            this.xrLabel70.StylePriority.UseTextAlignment = false;
            this.xrLabel70.Text = "A3";
            this.xrLabel70.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // GroupFooter2
            // 
            this.GroupFooter2.Controls.AddRange( new DevExpress.XtraReports.UI.XRControl[] {
            this.lblESKGebaeudeschadstoffeKostenSummeDaten,
            this.xrLabel68} );
            this.GroupFooter2.Dpi = 254F;
            this.GroupFooter2.GroupUnion = DevExpress.XtraReports.UI.GroupFooterUnion.WithLastDetail;
            this.GroupFooter2.HeightF = 75F;
            this.GroupFooter2.Name = "GroupFooter2";
            // 
            // lblESKGebaeudeschadstoffeKostenSummeDaten
            // 
            this.lblESKGebaeudeschadstoffeKostenSummeDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblESKGebaeudeschadstoffeKostenSummeDaten.CanGrow = false;
            this.lblESKGebaeudeschadstoffeKostenSummeDaten.Dpi = 254F;
            this.lblESKGebaeudeschadstoffeKostenSummeDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblESKGebaeudeschadstoffeKostenSummeDaten.LocationFloat = new DevExpress.Utils.PointFloat(1600F, 0F);
            this.lblESKGebaeudeschadstoffeKostenSummeDaten.Name = "lblESKGebaeudeschadstoffeKostenSummeDaten";
            this.lblESKGebaeudeschadstoffeKostenSummeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblESKGebaeudeschadstoffeKostenSummeDaten.SizeF = new System.Drawing.SizeF(226F, 50F);
            this.lblESKGebaeudeschadstoffeKostenSummeDaten.StylePriority.UseBorders = false;
            this.lblESKGebaeudeschadstoffeKostenSummeDaten.StylePriority.UseFont = false;
            this.lblESKGebaeudeschadstoffeKostenSummeDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGebaeudeschadstoffeKostenSummeDaten.Text = "0 €";
            this.lblESKGebaeudeschadstoffeKostenSummeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel68
            // 
            this.xrLabel68.Dpi = 254F;
            this.xrLabel68.LocationFloat = new DevExpress.Utils.PointFloat(874.05F, 0F);
            this.xrLabel68.Name = "xrLabel68";
            this.xrLabel68.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 29, 0, 0, 254F);
            this.xrLabel68.SizeF = new System.Drawing.SizeF(724.8268F, 50F);
            this.xrLabel68.StylePriority.UsePadding = false;
            this.xrLabel68.StylePriority.UseTextAlignment = false;
            this.xrLabel68.Text = "Kosten Entsorgung - Gebäudeschadstoffe - [€]";
            this.xrLabel68.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // drESKGefaehrlicheAbfaelle
            // 
            this.drESKGefaehrlicheAbfaelle.Bands.AddRange( new DevExpress.XtraReports.UI.Band[] {
            this.dbESKGefaehrlicheAbfaelle,
            this.GroupHeader3,
            this.GroupFooter3} );
            this.drESKGefaehrlicheAbfaelle.Dpi = 254F;
            this.drESKGefaehrlicheAbfaelle.Level = 2;
            this.drESKGefaehrlicheAbfaelle.Name = "drESKGefaehrlicheAbfaelle";
            // 
            // dbESKGefaehrlicheAbfaelle
            // 
            this.dbESKGefaehrlicheAbfaelle.Controls.AddRange( new DevExpress.XtraReports.UI.XRControl[] {
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten,
            this.lblESKGefaehrlicheAbfaelleKostenDaten,
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten,
            this.xrLabel58,
            this.lblESKGefaehrlicheAbfaelleAbfallartDaten,
            this.lblESKGefaehrlicheAbfaelleAvvNrDaten,
            this.lblESKGefaehrlicheAbfaelleLfdNrDaten,
            this.xrLabel78} );
            this.dbESKGefaehrlicheAbfaelle.Dpi = 254F;
            this.dbESKGefaehrlicheAbfaelle.HeightF = 75F;
            this.dbESKGefaehrlicheAbfaelle.Name = "dbESKGefaehrlicheAbfaelle";
            // 
            // lblESKGefaehrlicheAbfaelleBauabfallDaten
            // 
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten.Dpi = 254F;
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten.LocationFloat = new DevExpress.Utils.PointFloat(1000F, 0F);
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten.Name = "lblESKGefaehrlicheAbfaelleBauabfallDaten";
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten.SizeF = new System.Drawing.SizeF(224.0005F, 50F);
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten.StylePriority.UseBorders = false;
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten.StylePriority.UseFont = false;
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten.StylePriority.UsePadding = false;
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten.Text = "0";
            this.lblESKGefaehrlicheAbfaelleBauabfallDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblESKGefaehrlicheAbfaelleKostenDaten
            // 
            this.lblESKGefaehrlicheAbfaelleKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblESKGefaehrlicheAbfaelleKostenDaten.Dpi = 254F;
            this.lblESKGefaehrlicheAbfaelleKostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKGefaehrlicheAbfaelleKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1601F, 0F);
            this.lblESKGefaehrlicheAbfaelleKostenDaten.Name = "lblESKGefaehrlicheAbfaelleKostenDaten";
            this.lblESKGefaehrlicheAbfaelleKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblESKGefaehrlicheAbfaelleKostenDaten.SizeF = new System.Drawing.SizeF(225F, 50F);
            this.lblESKGefaehrlicheAbfaelleKostenDaten.StylePriority.UseBorders = false;
            this.lblESKGefaehrlicheAbfaelleKostenDaten.StylePriority.UseFont = false;
            this.lblESKGefaehrlicheAbfaelleKostenDaten.StylePriority.UsePadding = false;
            this.lblESKGefaehrlicheAbfaelleKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGefaehrlicheAbfaelleKostenDaten.Text = "0 €";
            this.lblESKGefaehrlicheAbfaelleKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.lblESKGefaehrlicheAbfaelleKostenDaten.EvaluateBinding += new DevExpress.XtraReports.UI.BindingEventHandler( this.SetzeSummeKostenDetailReport );
            // 
            // lblESKGefaehrlicheAbfaelleEinheitskostenDaten
            // 
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten.Dpi = 254F;
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1301F, 0F);
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten.Name = "lblESKGefaehrlicheAbfaelleEinheitskostenDaten";
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten.StylePriority.UseBorders = false;
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten.StylePriority.UseFont = false;
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten.StylePriority.UsePadding = false;
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten.Text = "0 €";
            this.lblESKGefaehrlicheAbfaelleEinheitskostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel58
            // 
            this.xrLabel58.Dpi = 254F;
            this.xrLabel58.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel58.LocationFloat = new DevExpress.Utils.PointFloat(1224.1F, 0F);
            this.xrLabel58.Name = "xrLabel58";
            this.xrLabel58.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel58.SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            this.xrLabel58.StylePriority.UseFont = false;
            this.xrLabel58.StylePriority.UsePadding = false;
            this.xrLabel58.StylePriority.UseTextAlignment = false;
            this.xrLabel58.Text = "x";
            this.xrLabel58.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblESKGefaehrlicheAbfaelleAbfallartDaten
            // 
            this.lblESKGefaehrlicheAbfaelleAbfallartDaten.Dpi = 254F;
            this.lblESKGefaehrlicheAbfaelleAbfallartDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKGefaehrlicheAbfaelleAbfallartDaten.KeepTogether = true;
            this.lblESKGefaehrlicheAbfaelleAbfallartDaten.LocationFloat = new DevExpress.Utils.PointFloat(336.31F, 0F);
            this.lblESKGefaehrlicheAbfaelleAbfallartDaten.Name = "lblESKGefaehrlicheAbfaelleAbfallartDaten";
            this.lblESKGefaehrlicheAbfaelleAbfallartDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.lblESKGefaehrlicheAbfaelleAbfallartDaten.SizeF = new System.Drawing.SizeF(663.6874F, 49.99976F);
            this.lblESKGefaehrlicheAbfaelleAbfallartDaten.StylePriority.UseFont = false;
            this.lblESKGefaehrlicheAbfaelleAbfallartDaten.StylePriority.UsePadding = false;
            this.lblESKGefaehrlicheAbfaelleAbfallartDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGefaehrlicheAbfaelleAbfallartDaten.Text = "abfallart";
            this.lblESKGefaehrlicheAbfaelleAbfallartDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblESKGefaehrlicheAbfaelleAvvNrDaten
            // 
            this.lblESKGefaehrlicheAbfaelleAvvNrDaten.Dpi = 254F;
            this.lblESKGefaehrlicheAbfaelleAvvNrDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKGefaehrlicheAbfaelleAvvNrDaten.LocationFloat = new DevExpress.Utils.PointFloat(196.31F, 0F);
            this.lblESKGefaehrlicheAbfaelleAvvNrDaten.Name = "lblESKGefaehrlicheAbfaelleAvvNrDaten";
            this.lblESKGefaehrlicheAbfaelleAvvNrDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.lblESKGefaehrlicheAbfaelleAvvNrDaten.SizeF = new System.Drawing.SizeF(139.5511F, 49.99976F);
            this.lblESKGefaehrlicheAbfaelleAvvNrDaten.StylePriority.UseFont = false;
            this.lblESKGefaehrlicheAbfaelleAvvNrDaten.StylePriority.UsePadding = false;
            this.lblESKGefaehrlicheAbfaelleAvvNrDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGefaehrlicheAbfaelleAvvNrDaten.Text = "avvnr";
            this.lblESKGefaehrlicheAbfaelleAvvNrDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblESKGefaehrlicheAbfaelleLfdNrDaten
            // 
            this.lblESKGefaehrlicheAbfaelleLfdNrDaten.Dpi = 254F;
            this.lblESKGefaehrlicheAbfaelleLfdNrDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblESKGefaehrlicheAbfaelleLfdNrDaten.LocationFloat = new DevExpress.Utils.PointFloat(100F, 0F);
            this.lblESKGefaehrlicheAbfaelleLfdNrDaten.Name = "lblESKGefaehrlicheAbfaelleLfdNrDaten";
            this.lblESKGefaehrlicheAbfaelleLfdNrDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.lblESKGefaehrlicheAbfaelleLfdNrDaten.SizeF = new System.Drawing.SizeF(96F, 50F);
            this.lblESKGefaehrlicheAbfaelleLfdNrDaten.StylePriority.UseFont = false;
            this.lblESKGefaehrlicheAbfaelleLfdNrDaten.StylePriority.UsePadding = false;
            this.lblESKGefaehrlicheAbfaelleLfdNrDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGefaehrlicheAbfaelleLfdNrDaten.Text = "1";
            this.lblESKGefaehrlicheAbfaelleLfdNrDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel78
            // 
            this.xrLabel78.Dpi = 254F;
            this.xrLabel78.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel78.LocationFloat = new DevExpress.Utils.PointFloat(1525F, 0F);
            this.xrLabel78.Name = "xrLabel78";
            this.xrLabel78.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel78.SizeF = new System.Drawing.SizeF(75F, 50F);
            this.xrLabel78.StylePriority.UseFont = false;
            this.xrLabel78.StylePriority.UsePadding = false;
            this.xrLabel78.StylePriority.UseTextAlignment = false;
            this.xrLabel78.Text = "=";
            this.xrLabel78.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // GroupHeader3
            // 
            this.GroupHeader3.Controls.AddRange( new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel56,
            this.xrLabel76,
            this.xrLabel77,
            this.xrLabel57,
            this.xrLabel79,
            this.xrLabel80,
            this.xrLabel75,
            this.xrLabel73} );
            this.GroupHeader3.Dpi = 254F;
            this.GroupHeader3.GroupUnion = DevExpress.XtraReports.UI.GroupUnion.WithFirstDetail;
            this.GroupHeader3.HeightF = 170F;
            this.GroupHeader3.Name = "GroupHeader3";
            // 
            // xrLabel56
            // 
            this.xrLabel56.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel56.Dpi = 254F;
            this.xrLabel56.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrLabel56.LocationFloat = new DevExpress.Utils.PointFloat(100F, 0F);
            this.xrLabel56.Name = "xrLabel56";
            this.xrLabel56.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel56.SizeF = new System.Drawing.SizeF(1726F, 50F);
            this.xrLabel56.StylePriority.UseBackColor = false;
            this.xrLabel56.StylePriority.UseFont = false;
            this.xrLabel56.StylePriority.UseTextAlignment = false;
            this.xrLabel56.Text = "Entsorgungskosten gefährliche Abfälle (z.B. Betriebsstoffe)";
            this.xrLabel56.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel76
            // 
            this.xrLabel76.Dpi = 254F;
            this.xrLabel76.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel76.LocationFloat = new DevExpress.Utils.PointFloat(1300.31F, 90F);
            this.xrLabel76.Name = "xrLabel76";
            this.xrLabel76.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel76.SizeF = new System.Drawing.SizeF(226F, 80F);
            this.xrLabel76.StylePriority.UseFont = false;
            this.xrLabel76.StylePriority.UsePadding = false;
            this.xrLabel76.StylePriority.UseTextAlignment = false;
            this.xrLabel76.Text = "Einheitskosten [€/t]";
            this.xrLabel76.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel77
            // 
            this.xrLabel77.Dpi = 254F;
            this.xrLabel77.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel77.LocationFloat = new DevExpress.Utils.PointFloat(1000.31F, 90F);
            this.xrLabel77.Name = "xrLabel77";
            this.xrLabel77.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel77.SizeF = new System.Drawing.SizeF(223.9999F, 80F);
            this.xrLabel77.StylePriority.UseFont = false;
            this.xrLabel77.StylePriority.UsePadding = false;
            this.xrLabel77.StylePriority.UseTextAlignment = false;
            this.xrLabel77.Text = "Bauabfall [t]";
            this.xrLabel77.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel57
            // 
            this.xrLabel57.Dpi = 254F;
            this.xrLabel57.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel57.LocationFloat = new DevExpress.Utils.PointFloat(336.62F, 90F);
            this.xrLabel57.Name = "xrLabel57";
            this.xrLabel57.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel57.SizeF = new System.Drawing.SizeF(663.6874F, 80F);
            this.xrLabel57.StylePriority.UseFont = false;
            this.xrLabel57.StylePriority.UsePadding = false;
            this.xrLabel57.StylePriority.UseTextAlignment = false;
            this.xrLabel57.Text = "Abfallart";
            this.xrLabel57.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel79
            // 
            this.xrLabel79.Dpi = 254F;
            this.xrLabel79.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel79.LocationFloat = new DevExpress.Utils.PointFloat(196.62F, 90F);
            this.xrLabel79.Name = "xrLabel79";
            this.xrLabel79.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel79.SizeF = new System.Drawing.SizeF(139.5512F, 80F);
            this.xrLabel79.StylePriority.UseFont = false;
            this.xrLabel79.StylePriority.UsePadding = false;
            this.xrLabel79.StylePriority.UseTextAlignment = false;
            this.xrLabel79.Text = "AVV-Nr.";
            this.xrLabel79.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel80
            // 
            this.xrLabel80.Dpi = 254F;
            this.xrLabel80.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel80.LocationFloat = new DevExpress.Utils.PointFloat(100F, 90F);
            this.xrLabel80.Name = "xrLabel80";
            this.xrLabel80.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel80.SizeF = new System.Drawing.SizeF(96F, 80F);
            this.xrLabel80.StylePriority.UseFont = false;
            this.xrLabel80.StylePriority.UsePadding = false;
            this.xrLabel80.StylePriority.UseTextAlignment = false;
            this.xrLabel80.Text = "lfd. Nr.";
            this.xrLabel80.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel75
            // 
            this.xrLabel75.Dpi = 254F;
            this.xrLabel75.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel75.LocationFloat = new DevExpress.Utils.PointFloat(1601F, 90F);
            this.xrLabel75.Name = "xrLabel75";
            this.xrLabel75.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel75.SizeF = new System.Drawing.SizeF(225F, 80F);
            this.xrLabel75.StylePriority.UseFont = false;
            this.xrLabel75.StylePriority.UsePadding = false;
            this.xrLabel75.StylePriority.UseTextAlignment = false;
            this.xrLabel75.Text = "Kosten [€]";
            this.xrLabel75.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel73
            // 
            this.xrLabel73.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel73.Dpi = 254F;
        }

        #endregion
    }
}
