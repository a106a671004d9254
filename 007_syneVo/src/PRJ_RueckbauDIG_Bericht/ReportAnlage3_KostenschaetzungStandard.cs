/*
 * Lays out a cost table in which each waste row shows quantity × unit price = cost, with
 * placeholder zero values.
 */
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraReports.UI;

namespace PRJ_RueckbauDIG_Bericht
{
    public partial class ReportAnlage3_KostenschaetzungStandard : DevExpress.XtraReports.UI.XtraReport, IReportAnlage3_Kostenschaetzung
    {
        /// <summary>
        /// Sizes and positions use 254 dpi, so one unit is 0.1 mm; rows are 70 units apart.
        /// </summary>
        private void InitializeComponentPart2()
        {
            this.xrLabel39.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrLabel38.Dpi = 254F;
            this.xrLabel38.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel38.LocationFloat = new DevExpress.Utils.PointFloat(0.31F, 957F);
            this.xrLabel38.Name = "xrLabel38";
            this.xrLabel38.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel38.SizeF = new System.Drawing.SizeF(96F, 50F);
            this.xrLabel38.StylePriority.UseFont = false;
            this.xrLabel38.StylePriority.UsePadding = false;
            this.xrLabel38.StylePriority.UseTextAlignment = false;
            this.xrLabel38.Text = "4";
            this.xrLabel38.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel37
            // 
            this.xrLabel37.Dpi = 254F;
            this.xrLabel37.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel37.LocationFloat = new DevExpress.Utils.PointFloat(96.6246F, 957.0001F);
            this.xrLabel37.Name = "xrLabel37";
            this.xrLabel37.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel37.SizeF = new System.Drawing.SizeF(139.9999F, 50F);
            this.xrLabel37.StylePriority.UseFont = false;
            this.xrLabel37.StylePriority.UsePadding = false;
            this.xrLabel37.StylePriority.UseTextAlignment = false;
            this.xrLabel37.Text = "170407";
            this.xrLabel37.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel36
            // 
            this.xrLabel36.Dpi = 254F;
            this.xrLabel36.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel36.LocationFloat = new DevExpress.Utils.PointFloat(1425F, 957F);
            this.xrLabel36.Name = "xrLabel36";
            this.xrLabel36.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel36.SizeF = new System.Drawing.SizeF(75F, 50F);
            this.xrLabel36.StylePriority.UseFont = false;
            this.xrLabel36.StylePriority.UsePadding = false;
            this.xrLabel36.StylePriority.UseTextAlignment = false;
            this.xrLabel36.Text = "=";
            this.xrLabel36.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblEntsorgungStahlMetalleBauabfallDaten
            // 
            this.lblEntsorgungStahlMetalleBauabfallDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEntsorgungStahlMetalleBauabfallDaten.Dpi = 254F;
            this.lblEntsorgungStahlMetalleBauabfallDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblEntsorgungStahlMetalleBauabfallDaten.LocationFloat = new DevExpress.Utils.PointFloat(900.312F, 957.0001F);
            this.lblEntsorgungStahlMetalleBauabfallDaten.Name = "lblEntsorgungStahlMetalleBauabfallDaten";
            this.lblEntsorgungStahlMetalleBauabfallDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblEntsorgungStahlMetalleBauabfallDaten.SizeF = new System.Drawing.SizeF(224.0005F, 50F);
            this.lblEntsorgungStahlMetalleBauabfallDaten.StylePriority.UseBorders = false;
            this.lblEntsorgungStahlMetalleBauabfallDaten.StylePriority.UseFont = false;
            this.lblEntsorgungStahlMetalleBauabfallDaten.StylePriority.UsePadding = false;
            this.lblEntsorgungStahlMetalleBauabfallDaten.StylePriority.UseTextAlignment = false;
            this.lblEntsorgungStahlMetalleBauabfallDaten.Text = "0";
            this.lblEntsorgungStahlMetalleBauabfallDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungStahlMetalleEinheitspreisDaten
            // 
            this.lblEntsorgungStahlMetalleEinheitspreisDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEntsorgungStahlMetalleEinheitspreisDaten.Dpi = 254F;
            this.lblEntsorgungStahlMetalleEinheitspreisDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblEntsorgungStahlMetalleEinheitspreisDaten.LocationFloat = new DevExpress.Utils.PointFloat(1201F, 957.0001F);
            this.lblEntsorgungStahlMetalleEinheitspreisDaten.Name = "lblEntsorgungStahlMetalleEinheitspreisDaten";
            this.lblEntsorgungStahlMetalleEinheitspreisDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblEntsorgungStahlMetalleEinheitspreisDaten.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.lblEntsorgungStahlMetalleEinheitspreisDaten.StylePriority.UseBorders = false;
            this.lblEntsorgungStahlMetalleEinheitspreisDaten.StylePriority.UseFont = false;
            this.lblEntsorgungStahlMetalleEinheitspreisDaten.StylePriority.UsePadding = false;
            this.lblEntsorgungStahlMetalleEinheitspreisDaten.StylePriority.UseTextAlignment = false;
            this.lblEntsorgungStahlMetalleEinheitspreisDaten.Text = "0 €";
            this.lblEntsorgungStahlMetalleEinheitspreisDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungStahlMetalleKostenDaten
            // 
            this.lblEntsorgungStahlMetalleKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEntsorgungStahlMetalleKostenDaten.Dpi = 254F;
            this.lblEntsorgungStahlMetalleKostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblEntsorgungStahlMetalleKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1501F, 957.0002F);
            this.lblEntsorgungStahlMetalleKostenDaten.Name = "lblEntsorgungStahlMetalleKostenDaten";
            this.lblEntsorgungStahlMetalleKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblEntsorgungStahlMetalleKostenDaten.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.lblEntsorgungStahlMetalleKostenDaten.StylePriority.UseBorders = false;
            this.lblEntsorgungStahlMetalleKostenDaten.StylePriority.UseFont = false;
            this.lblEntsorgungStahlMetalleKostenDaten.StylePriority.UsePadding = false;
            this.lblEntsorgungStahlMetalleKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblEntsorgungStahlMetalleKostenDaten.Text = "0 €";
            this.lblEntsorgungStahlMetalleKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel32
            // 
            this.xrLabel32.Dpi = 254F;
            this.xrLabel32.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel32.LocationFloat = new DevExpress.Utils.PointFloat(1124.312F, 957.0006F);
            this.xrLabel32.Name = "xrLabel32";
            this.xrLabel32.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel32.SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            this.xrLabel32.StylePriority.UseFont = false;
            this.xrLabel32.StylePriority.UsePadding = false;
            this.xrLabel32.StylePriority.UseTextAlignment = false;
            this.xrLabel32.Text = "x";
            this.xrLabel32.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel31
            // 
            this.xrLabel31.Dpi = 254F;
            this.xrLabel31.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel31.LocationFloat = new DevExpress.Utils.PointFloat(238.0604F, 957.0006F);
            this.xrLabel31.Name = "xrLabel31";
            this.xrLabel31.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel31.SizeF = new System.Drawing.SizeF(662.2517F, 49.99988F);
            this.xrLabel31.StylePriority.UseFont = false;
            this.xrLabel31.StylePriority.UsePadding = false;
            this.xrLabel31.StylePriority.UseTextAlignment = false;
            this.xrLabel31.Text = "Entsorgung Stahl/Metalle";
            this.xrLabel31.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel30
            // 
            this.xrLabel30.Dpi = 254F;
            this.xrLabel30.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel30.LocationFloat = new DevExpress.Utils.PointFloat(237.7484F, 887.0003F);
            this.xrLabel30.Name = "xrLabel30";
            this.xrLabel30.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel30.SizeF = new System.Drawing.SizeF(662.2517F, 49.99988F);
            this.xrLabel30.StylePriority.UseFont = false;
            this.xrLabel30.StylePriority.UsePadding = false;
            this.xrLabel30.StylePriority.UseTextAlignment = false;
            this.xrLabel30.Text = "Entsorgung Holz";
            this.xrLabel30.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel29
            // 
            this.xrLabel29.Dpi = 254F;
            this.xrLabel29.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel29.LocationFloat = new DevExpress.Utils.PointFloat(1124F, 887.8822F);
            this.xrLabel29.Name = "xrLabel29";
            this.xrLabel29.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel29.SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            this.xrLabel29.StylePriority.UseFont = false;
            this.xrLabel29.StylePriority.UsePadding = false;
            this.xrLabel29.StylePriority.UseTextAlignment = false;
            this.xrLabel29.Text = "x";
            this.xrLabel29.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblEntsorgungHolzKostenDaten
            // 
            this.lblEntsorgungHolzKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEntsorgungHolzKostenDaten.Dpi = 254F;
            this.lblEntsorgungHolzKostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblEntsorgungHolzKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1501F, 887.0001F);
            this.lblEntsorgungHolzKostenDaten.Name = "lblEntsorgungHolzKostenDaten";
            this.lblEntsorgungHolzKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblEntsorgungHolzKostenDaten.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.lblEntsorgungHolzKostenDaten.StylePriority.UseBorders = false;
            this.lblEntsorgungHolzKostenDaten.StylePriority.UseFont = false;
            this.lblEntsorgungHolzKostenDaten.StylePriority.UsePadding = false;
            this.lblEntsorgungHolzKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblEntsorgungHolzKostenDaten.Text = "0 €";
            this.lblEntsorgungHolzKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungHolzEinheitspreisDaten
            // 
            this.lblEntsorgungHolzEinheitspreisDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEntsorgungHolzEinheitspreisDaten.Dpi = 254F;
            this.lblEntsorgungHolzEinheitspreisDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblEntsorgungHolzEinheitspreisDaten.LocationFloat = new DevExpress.Utils.PointFloat(1201F, 887.0001F);
            this.lblEntsorgungHolzEinheitspreisDaten.Name = "lblEntsorgungHolzEinheitspreisDaten";
            this.lblEntsorgungHolzEinheitspreisDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblEntsorgungHolzEinheitspreisDaten.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.lblEntsorgungHolzEinheitspreisDaten.StylePriority.UseBorders = false;
            this.lblEntsorgungHolzEinheitspreisDaten.StylePriority.UseFont = false;
            this.lblEntsorgungHolzEinheitspreisDaten.StylePriority.UsePadding = false;
            this.lblEntsorgungHolzEinheitspreisDaten.StylePriority.UseTextAlignment = false;
            this.lblEntsorgungHolzEinheitspreisDaten.Text = "0 €";
            this.lblEntsorgungHolzEinheitspreisDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungHolzBauabfallDaten
            // 
            this.lblEntsorgungHolzBauabfallDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEntsorgungHolzBauabfallDaten.Dpi = 254F;
            this.lblEntsorgungHolzBauabfallDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblEntsorgungHolzBauabfallDaten.LocationFloat = new DevExpress.Utils.PointFloat(900F, 887.8822F);
            this.lblEntsorgungHolzBauabfallDaten.Name = "lblEntsorgungHolzBauabfallDaten";
            this.lblEntsorgungHolzBauabfallDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblEntsorgungHolzBauabfallDaten.SizeF = new System.Drawing.SizeF(224.0005F, 50F);
            this.lblEntsorgungHolzBauabfallDaten.StylePriority.UseBorders = false;
            this.lblEntsorgungHolzBauabfallDaten.StylePriority.UseFont = false;
            this.lblEntsorgungHolzBauabfallDaten.StylePriority.UsePadding = false;
            this.lblEntsorgungHolzBauabfallDaten.StylePriority.UseTextAlignment = false;
            this.lblEntsorgungHolzBauabfallDaten.Text = "0";
            this.lblEntsorgungHolzBauabfallDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel25
            // 
            this.xrLabel25.Dpi = 254F;
            this.xrLabel25.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel25.LocationFloat = new DevExpress.Utils.PointFloat(1425F, 887F);
            this.xrLabel25.Name = "xrLabel25";
            this.xrLabel25.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel25.SizeF = new System.Drawing.SizeF(75F, 50F);
            this.xrLabel25.StylePriority.UseFont = false;
            this.xrLabel25.StylePriority.UsePadding = false;
            this.xrLabel25.StylePriority.UseTextAlignment = false;
            this.xrLabel25.Text = "=";
            this.xrLabel25.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel24
            // 
            this.xrLabel24.Dpi = 254F;
            this.xrLabel24.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel24.LocationFloat = new DevExpress.Utils.PointFloat(96.31261F, 887.0001F);
            this.xrLabel24.Name = "xrLabel24";
            this.xrLabel24.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel24.SizeF = new System.Drawing.SizeF(139.9999F, 50F);
            this.xrLabel24.StylePriority.UseFont = false;
            this.xrLabel24.StylePriority.UsePadding = false;
            this.xrLabel24.StylePriority.UseTextAlignment = false;
            this.xrLabel24.Text = "170201";
            this.xrLabel24.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel23
            // 
            this.xrLabel23.Dpi = 254F;
            this.xrLabel23.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel23.LocationFloat = new DevExpress.Utils.PointFloat(0.31F, 887F);
            this.xrLabel23.Name = "xrLabel23";
            this.xrLabel23.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel23.SizeF = new System.Drawing.SizeF(96F, 50F);
            this.xrLabel23.StylePriority.UseFont = false;
            this.xrLabel23.StylePriority.UsePadding = false;
            this.xrLabel23.StylePriority.UseTextAlignment = false;
            this.xrLabel23.Text = "3";
            this.xrLabel23.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel22
            // 
            this.xrLabel22.Dpi = 254F;
            this.xrLabel22.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel22.LocationFloat = new DevExpress.Utils.PointFloat(0.31F, 817F);
            this.xrLabel22.Name = "xrLabel22";
            this.xrLabel22.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel22.SizeF = new System.Drawing.SizeF(96F, 50F);
            this.xrLabel22.StylePriority.UseFont = false;
            this.xrLabel22.StylePriority.UsePadding = false;
            this.xrLabel22.StylePriority.UseTextAlignment = false;
            this.xrLabel22.Text = "2";
            this.xrLabel22.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel21
            // 
            this.xrLabel21.Dpi = 254F;
            this.xrLabel21.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel21.LocationFloat = new DevExpress.Utils.PointFloat(96.6246F, 817F);
            this.xrLabel21.Name = "xrLabel21";
            this.xrLabel21.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel21.SizeF = new System.Drawing.SizeF(138.3162F, 50F);
            this.xrLabel21.StylePriority.UseFont = false;
            this.xrLabel21.StylePriority.UsePadding = false;
            this.xrLabel21.StylePriority.UseTextAlignment = false;
            this.xrLabel21.Text = "170102";
            this.xrLabel21.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel20
            // 
            this.xrLabel20.Dpi = 254F;
            this.xrLabel20.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel20.LocationFloat = new DevExpress.Utils.PointFloat(1425F, 817F);
            this.xrLabel20.Name = "xrLabel20";
            this.xrLabel20.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel20.SizeF = new System.Drawing.SizeF(75F, 50F);
            this.xrLabel20.StylePriority.UseFont = false;
            this.xrLabel20.StylePriority.UsePadding = false;
            this.xrLabel20.StylePriority.UseTextAlignment = false;
            this.xrLabel20.Text = "=";
            this.xrLabel20.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblEntsorgungZiegelBauabfallDaten
            // 
            this.lblEntsorgungZiegelBauabfallDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEntsorgungZiegelBauabfallDaten.Dpi = 254F;
            this.lblEntsorgungZiegelBauabfallDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblEntsorgungZiegelBauabfallDaten.LocationFloat = new DevExpress.Utils.PointFloat(898.6281F, 817.441F);
            this.lblEntsorgungZiegelBauabfallDaten.Name = "lblEntsorgungZiegelBauabfallDaten";
            this.lblEntsorgungZiegelBauabfallDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblEntsorgungZiegelBauabfallDaten.SizeF = new System.Drawing.SizeF(224.0005F, 50F);
            this.lblEntsorgungZiegelBauabfallDaten.StylePriority.UseBorders = false;
            this.lblEntsorgungZiegelBauabfallDaten.StylePriority.UseFont = false;
            this.lblEntsorgungZiegelBauabfallDaten.StylePriority.UsePadding = false;
            this.lblEntsorgungZiegelBauabfallDaten.StylePriority.UseTextAlignment = false;
            this.lblEntsorgungZiegelBauabfallDaten.Text = "0";
            this.lblEntsorgungZiegelBauabfallDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungZiegelEinheitspreisDaten
            // 
            this.lblEntsorgungZiegelEinheitspreisDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEntsorgungZiegelEinheitspreisDaten.Dpi = 254F;
            this.lblEntsorgungZiegelEinheitspreisDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblEntsorgungZiegelEinheitspreisDaten.LocationFloat = new DevExpress.Utils.PointFloat(1201F, 817F);
            this.lblEntsorgungZiegelEinheitspreisDaten.Name = "lblEntsorgungZiegelEinheitspreisDaten";
            this.lblEntsorgungZiegelEinheitspreisDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblEntsorgungZiegelEinheitspreisDaten.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.lblEntsorgungZiegelEinheitspreisDaten.StylePriority.UseBorders = false;
            this.lblEntsorgungZiegelEinheitspreisDaten.StylePriority.UseFont = false;
            this.lblEntsorgungZiegelEinheitspreisDaten.StylePriority.UsePadding = false;
            this.lblEntsorgungZiegelEinheitspreisDaten.StylePriority.UseTextAlignment = false;
            this.lblEntsorgungZiegelEinheitspreisDaten.Text = "0 €";
            this.lblEntsorgungZiegelEinheitspreisDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungZiegelKostenDaten
            // 
            this.lblEntsorgungZiegelKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEntsorgungZiegelKostenDaten.Dpi = 254F;
            this.lblEntsorgungZiegelKostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblEntsorgungZiegelKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1502.627F, 817.0001F);
            this.lblEntsorgungZiegelKostenDaten.Name = "lblEntsorgungZiegelKostenDaten";
            this.lblEntsorgungZiegelKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblEntsorgungZiegelKostenDaten.SizeF = new System.Drawing.SizeF(223F, 50F);
            this.lblEntsorgungZiegelKostenDaten.StylePriority.UseBorders = false;
            this.lblEntsorgungZiegelKostenDaten.StylePriority.UseFont = false;
            this.lblEntsorgungZiegelKostenDaten.StylePriority.UsePadding = false;
            this.lblEntsorgungZiegelKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblEntsorgungZiegelKostenDaten.Text = "0 €";
            this.lblEntsorgungZiegelKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel16
            // 
            this.xrLabel16.Dpi = 254F;
            this.xrLabel16.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel16.LocationFloat = new DevExpress.Utils.PointFloat(1124.001F, 817.4409F);
            this.xrLabel16.Name = "xrLabel16";
            this.xrLabel16.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel16.SizeF = new System.Drawing.SizeF(74.62671F, 50F);
            this.xrLabel16.StylePriority.UseFont = false;
            this.xrLabel16.StylePriority.UsePadding = false;
            this.xrLabel16.StylePriority.UseTextAlignment = false;
            this.xrLabel16.Text = "x";
            this.xrLabel16.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel15
            // 
            this.xrLabel15.Dpi = 254F;
            this.xrLabel15.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel15.LocationFloat = new DevExpress.Utils.PointFloat(235.5652F, 817.0001F);
            this.xrLabel15.Name = "xrLabel15";
            this.xrLabel15.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel15.SizeF = new System.Drawing.SizeF(663.0627F, 50F);
            this.xrLabel15.StylePriority.UseFont = false;
            this.xrLabel15.StylePriority.UsePadding = false;
            this.xrLabel15.StylePriority.UseTextAlignment = false;
            this.xrLabel15.Text = "Entsorgung Ziegel";
            this.xrLabel15.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel14
            // 
            this.xrLabel14.Dpi = 254F;
            this.xrLabel14.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel14.LocationFloat = new DevExpress.Utils.PointFloat(1425F, 747.3541F);
            this.xrLabel14.Name = "xrLabel14";
            this.xrLabel14.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel14.SizeF = new System.Drawing.SizeF(75F, 50F);
            this.xrLabel14.StylePriority.UseFont = false;
            this.xrLabel14.StylePriority.UsePadding = false;
            this.xrLabel14.StylePriority.UseTextAlignment = false;
            this.xrLabel14.Text = "=";
            this.xrLabel14.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel13
            // 
            this.xrLabel13.Dpi = 254F;
            this.xrLabel13.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel13.LocationFloat = new DevExpress.Utils.PointFloat(1124F, 747.3541F);
            this.xrLabel13.Name = "xrLabel13";
            this.xrLabel13.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel13.SizeF = new System.Drawing.SizeF(75.99939F, 50F);
            this.xrLabel13.StylePriority.UseFont = false;
            this.xrLabel13.StylePriority.UsePadding = false;
            this.xrLabel13.StylePriority.UseTextAlignment = false;
            this.xrLabel13.Text = "x";
            this.xrLabel13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblEntsorgungBetonKostenDaten
            // 
            this.lblEntsorgungBetonKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEntsorgungBetonKostenDaten.Dpi = 254F;
            this.lblEntsorgungBetonKostenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblEntsorgungBetonKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1501F, 747.3541F);
            this.lblEntsorgungBetonKostenDaten.Name = "lblEntsorgungBetonKostenDaten";
            this.lblEntsorgungBetonKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblEntsorgungBetonKostenDaten.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.lblEntsorgungBetonKostenDaten.StylePriority.UseBorders = false;
            this.lblEntsorgungBetonKostenDaten.StylePriority.UseFont = false;
            this.lblEntsorgungBetonKostenDaten.StylePriority.UsePadding = false;
            this.lblEntsorgungBetonKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblEntsorgungBetonKostenDaten.Text = "0 €";
            this.lblEntsorgungBetonKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungBetonEinheitspreisDaten
            // 
            this.lblEntsorgungBetonEinheitspreisDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEntsorgungBetonEinheitspreisDaten.Dpi = 254F;
            this.lblEntsorgungBetonEinheitspreisDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblEntsorgungBetonEinheitspreisDaten.LocationFloat = new DevExpress.Utils.PointFloat(1201F, 747.3541F);
            this.lblEntsorgungBetonEinheitspreisDaten.Name = "lblEntsorgungBetonEinheitspreisDaten";
            this.lblEntsorgungBetonEinheitspreisDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblEntsorgungBetonEinheitspreisDaten.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.lblEntsorgungBetonEinheitspreisDaten.StylePriority.UseBorders = false;
            this.lblEntsorgungBetonEinheitspreisDaten.StylePriority.UseFont = false;
            this.lblEntsorgungBetonEinheitspreisDaten.StylePriority.UsePadding = false;
            this.lblEntsorgungBetonEinheitspreisDaten.StylePriority.UseTextAlignment = false;
            this.lblEntsorgungBetonEinheitspreisDaten.Text = "0 €";
            this.lblEntsorgungBetonEinheitspreisDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblEntsorgungBetonBauabfallDaten
            // 
            this.lblEntsorgungBetonBauabfallDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblEntsorgungBetonBauabfallDaten.Dpi = 254F;
            this.lblEntsorgungBetonBauabfallDaten.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.lblEntsorgungBetonBauabfallDaten.LocationFloat = new DevExpress.Utils.PointFloat(900F, 747.3541F);
            this.lblEntsorgungBetonBauabfallDaten.Name = "lblEntsorgungBetonBauabfallDaten";
            this.lblEntsorgungBetonBauabfallDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.lblEntsorgungBetonBauabfallDaten.SizeF = new System.Drawing.SizeF(224.0005F, 50F);
            this.lblEntsorgungBetonBauabfallDaten.StylePriority.UseBorders = false;
            this.lblEntsorgungBetonBauabfallDaten.StylePriority.UseFont = false;
            this.lblEntsorgungBetonBauabfallDaten.StylePriority.UsePadding = false;
            this.lblEntsorgungBetonBauabfallDaten.StylePriority.UseTextAlignment = false;
            this.lblEntsorgungBetonBauabfallDaten.Text = "0";
            this.lblEntsorgungBetonBauabfallDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel9
            // 
            this.xrLabel9.Dpi = 254F;
            this.xrLabel9.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel9.LocationFloat = new DevExpress.Utils.PointFloat(236.9371F, 747.354F);
            this.xrLabel9.Name = "xrLabel9";
            this.xrLabel9.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel9.SizeF = new System.Drawing.SizeF(663.0625F, 50.00012F);
            this.xrLabel9.StylePriority.UseFont = false;
            this.xrLabel9.StylePriority.UsePadding = false;
            this.xrLabel9.StylePriority.UseTextAlignment = false;
            this.xrLabel9.Text = "Entsorgung Beton";
            this.xrLabel9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel8
            // 
            this.xrLabel8.Dpi = 254F;
            this.xrLabel8.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel8.LocationFloat = new DevExpress.Utils.PointFloat(96.3126F, 747.3541F);
            this.xrLabel8.Name = "xrLabel8";
            this.xrLabel8.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel8.SizeF = new System.Drawing.SizeF(140F, 50F);
            this.xrLabel8.StylePriority.UseFont = false;
            this.xrLabel8.StylePriority.UsePadding = false;
            this.xrLabel8.StylePriority.UseTextAlignment = false;
            this.xrLabel8.Text = "170101";
            this.xrLabel8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel7
            // 
            this.xrLabel7.Dpi = 254F;
            this.xrLabel7.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(0.3126424F, 747.3541F);
            this.xrLabel7.Name = "xrLabel7";
            this.xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel7.SizeF = new System.Drawing.SizeF(96F, 50F);
            this.xrLabel7.StylePriority.UseFont = false;
            this.xrLabel7.StylePriority.UsePadding = false;
            this.xrLabel7.StylePriority.UseTextAlignment = false;
            this.xrLabel7.Text = "1";
            this.xrLabel7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel6
            // 
            this.xrLabel6.Dpi = 254F;
            this.xrLabel6.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(1501F, 667.35F);
            this.xrLabel6.Name = "xrLabel6";
            this.xrLabel6.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel6.SizeF = new System.Drawing.SizeF(223.9999F, 80.00012F);
            this.xrLabel6.StylePriority.UseFont = false;
            this.xrLabel6.StylePriority.UsePadding = false;
            this.xrLabel6.StylePriority.UseTextAlignment = false;
            this.xrLabel6.Text = "Kosten [€]";
            this.xrLabel6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel5
            // 
            this.xrLabel5.Dpi = 254F;
            this.xrLabel5.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(1200F, 667.3541F);
            this.xrLabel5.Name = "xrLabel5";
            this.xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel5.SizeF = new System.Drawing.SizeF(226F, 80F);
            this.xrLabel5.StylePriority.UseFont = false;
            this.xrLabel5.StylePriority.UsePadding = false;
            this.xrLabel5.StylePriority.UseTextAlignment = false;
            this.xrLabel5.Text = "Einheitskosten [€/t]";
            this.xrLabel5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel4
            // 
            this.xrLabel4.Dpi = 254F;
            this.xrLabel4.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(900.0006F, 667.3541F);
            this.xrLabel4.Name = "xrLabel4";
            this.xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel4.SizeF = new System.Drawing.SizeF(223.9999F, 80F);
            this.xrLabel4.StylePriority.UseFont = false;
            this.xrLabel4.StylePriority.UsePadding = false;
            this.xrLabel4.StylePriority.UseTextAlignment = false;
            this.xrLabel4.Text = "Bauabfall [t]";
            this.xrLabel4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel3
            // 
            this.xrLabel3.Dpi = 254F;
            this.xrLabel3.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(237.7484F, 667.354F);
            this.xrLabel3.Name = "xrLabel3";
            this.xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel3.SizeF = new System.Drawing.SizeF(662.2515F, 80F);
            this.xrLabel3.StylePriority.UseFont = false;
            this.xrLabel3.StylePriority.UsePadding = false;
            this.xrLabel3.StylePriority.UseTextAlignment = false;
            this.xrLabel3.Text = "Abfallart";
            this.xrLabel3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel2
            // 
            this.xrLabel2.Dpi = 254F;
            this.xrLabel2.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(96.3126F, 667.354F);
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel2.SizeF = new System.Drawing.SizeF(139.9999F, 80F);
            this.xrLabel2.StylePriority.UseFont = false;
            this.xrLabel2.StylePriority.UsePadding = false;
            this.xrLabel2.StylePriority.UseTextAlignment = false;
            this.xrLabel2.Text = "AVV-Nr.";
            this.xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblQuellenAngabe
            // 
            this.lblQuellenAngabe.Dpi = 254F;
            this.lblQuellenAngabe.Font = new DevExpress.Drawing.DXFont("Arial", 7F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblQuellenAngabe.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777F, 585F);
            this.lblQuellenAngabe.Name = "lblQuellenAngabe";
            this.lblQuellenAngabe.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblQuellenAngabe.SizeF = new System.Drawing.SizeF(1400F, 40F);
            this.lblQuellenAngabe.StylePriority.UseFont = false;
            this.lblQuellenAngabe.StylePriority.UseTextAlignment = false;
            this.lblQuellenAngabe.Text = "Quelle: LfU Baden-Württemberg: Abbruch von Wohn- und Verwaltungsgebäude - Handlung" +
                "shilfe.- Karlsruhe, 2001";
            this.lblQuellenAngabe.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblOverlay
            // 
            this.lblOverlay.BackColor = System.Drawing.Color.White;
            this.lblOverlay.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblOverlay.Dpi = 254F;
            this.lblOverlay.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.lblOverlay.LocationFloat = new DevExpress.Utils.PointFloat(1552F, 285F);
            this.lblOverlay.Name = "lblOverlay";
            this.lblOverlay.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblOverlay.SizeF = new System.Drawing.SizeF(161F, 285F);
            this.lblOverlay.StylePriority.UseBackColor = false;
            this.lblOverlay.StylePriority.UseBorders = false;
            this.lblOverlay.StylePriority.UseFont = false;
            this.lblOverlay.Text = "Wird über Detaillier-ung Entkernung berechnet";
            // 
            // tblGebaeudetyp
            // 
            this.tblGebaeudetyp.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.tblGebaeudetyp.Dpi = 254F;
            this.tblGebaeudetyp.LocationFloat = new DevExpress.Utils.PointFloat(0F, 140F);
            this.tblGebaeudetyp.Name = "tblGebaeudetyp";
            this.tblGebaeudetyp.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow1,
            this.xrTableRow2,
            this.xrTableRow3,
            this.xrTableRow8,
            this.xrTableRow9,
            this.xrTableRow7,
            this.xrTableRow6,
            this.xrTableRow4,
            this.xrTableRow5});
            this.tblGebaeudetyp.SizeF = new System.Drawing.SizeF(1726F, 445F);
            this.tblGebaeudetyp.StylePriority.UseBorders = false;
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell1,
            this.xrTableCell4,
            this.xrTableCell2,
            this.xrTableCell5,
            this.xrTableCell3,
            this.xrTableCell6,
            this.xrTableCell7});
            this.xrTableRow1.Dpi = 254F;
            this.xrTableRow1.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.StylePriority.UseFont = false;
            this.xrTableRow1.StylePriority.UseTextAlignment = false;
            this.xrTableRow1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            this.xrTableRow1.Weight = 1D;
            // 
            // xrTableCell1
            // 
            this.xrTableCell1.Dpi = 254F;
            this.xrTableCell1.Name = "xrTableCell1";
            this.xrTableCell1.Text = "Auswahl";
            this.xrTableCell1.Weight = 0.3495508672107072D;
            // 
            // xrTableCell4
            // 
            this.xrTableCell4.Dpi = 254F;
            this.xrTableCell4.Name = "xrTableCell4";
            this.xrTableCell4.Text = "Typ";
            this.xrTableCell4.Weight = 0.7958831565151295D;
            // 
            // xrTableCell2
            // 
            this.xrTableCell2.Dpi = 254F;
            this.xrTableCell2.Name = "xrTableCell2";
            this.xrTableCell2.Text = "Beton";
            this.xrTableCell2.Weight = 0.2821206212942553D;
            // 
            // xrTableCell5
            // 
            this.xrTableCell5.Dpi = 254F;
            this.xrTableCell5.Name = "xrTableCell5";
            this.xrTableCell5.Text = "Ziegel";
            this.xrTableCell5.Weight = 0.28212064545827803D;
            // 
            // xrTableCell3
            // 
            this.xrTableCell3.Dpi = 254F;
            this.xrTableCell3.Name = "xrTableCell3";
            this.xrTableCell3.Text = "Holz";
            this.xrTableCell3.Weight = 0.28212062947528477D;
            // 
            // xrTableCell6
            // 
            this.xrTableCell6.Dpi = 254F;
        }
    }
}
