using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraReports.UI;
using System.Data.SQLite;
using System.Windows.Forms;
using PRJ_RueckbauDIG_Bericht;
using DevExpress.XtraEditors;
using System.ServiceModel;





namespace PRJ_RueckbauDIG_Bericht
{
    /// <summary>
    /// Class ReportAnlage3_KostenschaetzungStandard
    /// </summary>
    public partial class ReportAnlage3_KostenschaetzungStandard : DevExpress.XtraReports.UI.XtraReport, IReportAnlage3_Kostenschaetzung
    {
        /// <summary>
        /// Method InitializeComponentPart7
        /// </summary>
        private void InitializeComponentPart7()
        {
            this.lblRBESKGesamtKostenNettoKostenDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(lblRBESKGesamtKostenNettoKostenDaten_BeforePrint);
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
            this.pnlRBSonstigeKosten.LocationFloat = new DevExpress.Utils.PointFloat(100F, 0F);
            this.pnlRBSonstigeKosten.Name = "pnlRBSonstigeKosten";
            this.pnlRBSonstigeKosten.SizeF = new System.Drawing.SizeF(1726F, 522.25F);
            // 
            // lblRBSonstigeKostenIngenieurleistungenKostenDaten
            // 
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
            | DevExpress.XtraPrinting.BorderSide.Right)
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.CanGrow = false;
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.Dpi = 254F;
            this.lblRBSonstigeKostenIngenieurleistungenKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1502.311F, 369.9999F);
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
            this.lblRBSonstigeKostenIngenieurleistungenDaten.LocationFloat = new DevExpress.Utils.PointFloat(2.059952F, 370F);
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
            this.xrLabel94.LocationFloat = new DevExpress.Utils.PointFloat(1201F, 369.9999F);
            this.xrLabel94.Name = "xrLabel94";
            this.xrLabel94.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel94.SizeF = new System.Drawing.SizeF(224F, 50F);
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
            this.xrLabel93.LocationFloat = new DevExpress.Utils.PointFloat(1425F, 370F);
            this.xrLabel93.Name = "xrLabel93";
            this.xrLabel93.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel93.SizeF = new System.Drawing.SizeF(75F, 50F);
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
            this.xrLabel92.LocationFloat = new DevExpress.Utils.PointFloat(1425F, 300F);
            this.xrLabel92.Name = "xrLabel92";
            this.xrLabel92.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel92.SizeF = new System.Drawing.SizeF(75F, 50F);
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
            this.xrLabel91.LocationFloat = new DevExpress.Utils.PointFloat(1201F, 299.9999F);
            this.xrLabel91.Name = "xrLabel91";
            this.xrLabel91.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel91.SizeF = new System.Drawing.SizeF(224F, 50F);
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
            this.xrLabel90.LocationFloat = new DevExpress.Utils.PointFloat(0.3100586F, 300F);
            this.xrLabel90.Name = "xrLabel90";
            this.xrLabel90.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel90.SizeF = new System.Drawing.SizeF(1123.691F, 50F);
            this.xrLabel90.StylePriority.UseTextAlignment = false;
            this.xrLabel90.Text = "Rückbau unterirdische tech. Anlagen (z.B. Erdtanks)";
            this.xrLabel90.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblRBSonstigeKostenRBUnterirdischKostenDaten
            // 
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
            | DevExpress.XtraPrinting.BorderSide.Right)
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.CanGrow = false;
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.Dpi = 254F;
            this.lblRBSonstigeKostenRBUnterirdischKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1502.311F, 299.9999F);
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
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
            | DevExpress.XtraPrinting.BorderSide.Right)
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.CanGrow = false;
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.Dpi = 254F;
            this.lblRBSonstigeKostenRBOberirdischKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1502.311F, 230F);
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
            this.xrLabel87.LocationFloat = new DevExpress.Utils.PointFloat(0.3100586F, 230.0002F);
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
            this.xrLabel86.LocationFloat = new DevExpress.Utils.PointFloat(1201F, 230F);
            this.xrLabel86.Name = "xrLabel86";
            this.xrLabel86.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel86.SizeF = new System.Drawing.SizeF(224F, 50F);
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
            this.xrLabel85.LocationFloat = new DevExpress.Utils.PointFloat(1425F, 230F);
            this.xrLabel85.Name = "xrLabel85";
            this.xrLabel85.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel85.SizeF = new System.Drawing.SizeF(75F, 50F);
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
            this.xrLabel84.LocationFloat = new DevExpress.Utils.PointFloat(1425F, 160F);
            this.xrLabel84.Name = "xrLabel84";
            this.xrLabel84.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel84.SizeF = new System.Drawing.SizeF(75F, 50F);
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
            this.xrLabel83.LocationFloat = new DevExpress.Utils.PointFloat(1201F, 160.0001F);
            this.xrLabel83.Name = "xrLabel83";
            this.xrLabel83.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel83.SizeF = new System.Drawing.SizeF(224F, 50F);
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
            this.xrLabel47.SizeF = new System.Drawing.SizeF(1726F, 50F);
            this.xrLabel47.StylePriority.UseBackColor = false;
            this.xrLabel47.StylePriority.UseFont = false;
            this.xrLabel47.StylePriority.UseTextAlignment = false;
            this.xrLabel47.Text = "Entkernung - Sonstige Kosten - z.B. Kosten für Ingenieure oder Kosten für Rückbau" +
    " tech. Anlagen";
            this.xrLabel47.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel59
            // 
            this.xrLabel59.Dpi = 254F;
            this.xrLabel59.LocationFloat = new DevExpress.Utils.PointFloat(0.3126424F, 160F);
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
            this.lblRBSonstigeKostenSonderkostenKostenDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
            | DevExpress.XtraPrinting.BorderSide.Right)
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblRBSonstigeKostenSonderkostenKostenDaten.CanGrow = false;
            this.lblRBSonstigeKostenSonderkostenKostenDaten.Dpi = 254F;
            this.lblRBSonstigeKostenSonderkostenKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1502.311F, 160F);
            this.lblRBSonstigeKostenSonderkostenKostenDaten.Name = "lblRBSonstigeKostenSonderkostenKostenDaten";
            this.lblRBSonstigeKostenSonderkostenKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblRBSonstigeKostenSonderkostenKostenDaten.SizeF = new System.Drawing.SizeF(223F, 50F);
            this.lblRBSonstigeKostenSonderkostenKostenDaten.StylePriority.UseBorders = false;
            this.lblRBSonstigeKostenSonderkostenKostenDaten.StylePriority.UsePadding = false;
            this.lblRBSonstigeKostenSonderkostenKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblRBSonstigeKostenSonderkostenKostenDaten.Text = "0 €";
            this.lblRBSonstigeKostenSonderkostenKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblRBSonstigeKostenBaustelleneinrichtungKostenDaten
            // 
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
            | DevExpress.XtraPrinting.BorderSide.Right)
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.CanGrow = false;
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.Dpi = 254F;
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1502.311F, 89.99998F);
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.Name = "lblRBSonstigeKostenBaustelleneinrichtungKostenDaten";
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.SizeF = new System.Drawing.SizeF(223F, 50F);
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.StylePriority.UseBorders = false;
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.StylePriority.UsePadding = false;
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.Text = "0 €";
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblRBSonstigeKostenBaustelleneinrichtungKostenDaten_BeforePrint);

            // 
            // xrLabel71
            // 
            this.xrLabel71.Dpi = 254F;
            this.xrLabel71.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            this.xrLabel71.LocationFloat = new DevExpress.Utils.PointFloat(1502.311F, 49.99997F);
            this.xrLabel71.Name = "xrLabel71";
            this.xrLabel71.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel71.SizeF = new System.Drawing.SizeF(223F, 40F);
            this.xrLabel71.StylePriority.UseFont = false;
            this.xrLabel71.StylePriority.UseTextAlignment = false;
            this.xrLabel71.Text = "Kosten [€]";
            this.xrLabel71.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblRBSonstigeKostenKostenSummeDaten
            // 
            this.lblRBSonstigeKostenKostenSummeDaten.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
            | DevExpress.XtraPrinting.BorderSide.Right)
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.lblRBSonstigeKostenKostenSummeDaten.CanGrow = false;
            this.lblRBSonstigeKostenKostenSummeDaten.Dpi = 254F;
            this.lblRBSonstigeKostenKostenSummeDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this.lblRBSonstigeKostenKostenSummeDaten.LocationFloat = new DevExpress.Utils.PointFloat(1504.311F, 455F);
            this.lblRBSonstigeKostenKostenSummeDaten.Name = "lblRBSonstigeKostenKostenSummeDaten";
            this.lblRBSonstigeKostenKostenSummeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 11, 0, 0, 254F);
            this.lblRBSonstigeKostenKostenSummeDaten.SizeF = new System.Drawing.SizeF(221F, 50F);
            this.lblRBSonstigeKostenKostenSummeDaten.StylePriority.UseBorders = false;
            this.lblRBSonstigeKostenKostenSummeDaten.StylePriority.UseFont = false;
            this.lblRBSonstigeKostenKostenSummeDaten.StylePriority.UsePadding = false;
            this.lblRBSonstigeKostenKostenSummeDaten.StylePriority.UseTextAlignment = false;
            this.lblRBSonstigeKostenKostenSummeDaten.Text = "0 €";
            this.lblRBSonstigeKostenKostenSummeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.lblRBSonstigeKostenKostenSummeDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblRBSonstigeKostenKostenSummeDaten_BeforePrint);

            // 
            // xrLabel82
            // 
            this.xrLabel82.Dpi = 254F;
            this.xrLabel82.LocationFloat = new DevExpress.Utils.PointFloat(774.3668F, 455F);
            this.xrLabel82.Name = "xrLabel82";
            this.xrLabel82.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 29, 0, 0, 254F);
            this.xrLabel82.SizeF = new System.Drawing.SizeF(728.1947F, 49.99976F);
            this.xrLabel82.StylePriority.UsePadding = false;
            this.xrLabel82.StylePriority.UseTextAlignment = false;
            this.xrLabel82.Text = "Kosten Sonstiges- gesamt - [€]  ";
            this.xrLabel82.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel45
            // 
            this.xrLabel45.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel45.Dpi = 254F;
            this.xrLabel45.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel45.LocationFloat = new DevExpress.Utils.PointFloat(1201F, 90.00032F);
            this.xrLabel45.Name = "xrLabel45";
            this.xrLabel45.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel45.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.xrLabel45.StylePriority.UseBorders = false;
            this.xrLabel45.StylePriority.UseFont = false;
            this.xrLabel45.StylePriority.UsePadding = false;
            this.xrLabel45.StylePriority.UseTextAlignment = false;
            this.xrLabel45.Text = "pauschal";
            this.xrLabel45.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel72
            // 
            this.xrLabel72.Dpi = 254F;
            this.xrLabel72.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.xrLabel72.LocationFloat = new DevExpress.Utils.PointFloat(1425F, 90F);
            this.xrLabel72.Name = "xrLabel72";
            this.xrLabel72.Padding = new DevExpress.XtraPrinting.PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel72.SizeF = new System.Drawing.SizeF(75F, 50F);
            this.xrLabel72.StylePriority.UseFont = false;
            this.xrLabel72.StylePriority.UsePadding = false;
            this.xrLabel72.StylePriority.UseTextAlignment = false;
            this.xrLabel72.Text = "=";
            this.xrLabel72.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel74
            // 
            this.xrLabel74.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel74.Dpi = 254F;
            this.xrLabel74.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrLabel74.LocationFloat = new DevExpress.Utils.PointFloat(10F, 0F);
            this.xrLabel74.Name = "xrLabel74";
            this.xrLabel74.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel74.SizeF = new System.Drawing.SizeF(80F, 50F);
            this.xrLabel74.StylePriority.UseBackColor = false;
            this.xrLabel74.StylePriority.UseFont = false;
            this.xrLabel74.StylePriority.UseTextAlignment = false;
            this.xrLabel74.Text = "A4";
            this.xrLabel74.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // ReportAnlage3_Kostenschaetzung
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.PageFooter,
            this.PageHeader,
            this.ReportHeader,
            this.drESKEntkernung,
            this.drESKGebaeudeschadstoffe,
            this.drESKGefaehrlicheAbfaelle,
            this.drRestVonHaupt});
            this.Dpi = 254F;
            this.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.Margins = new DevExpress.Drawing.DXMargins(150F, 124F, 99F, 127F);
            this.PageHeight = 2970;
            this.PageWidth = 2100;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.SnapGridSize = 31.75F;
            this.StyleSheet.AddRange(new DevExpress.XtraReports.UI.XRControlStyle[] {
            this.xrControlStyle1});
            this.Version = "12.2";
            this.DataSourceDemanded += new System.EventHandler<System.EventArgs>(this.ReportAnlage3_Kostenschaetzung_DataSourceDemanded);
            ((System.ComponentModel.ISupportInitialize)(this.tblGebaeudetyp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
