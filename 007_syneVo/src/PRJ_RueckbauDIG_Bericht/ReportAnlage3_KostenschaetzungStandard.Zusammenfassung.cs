/*
 * Sets layout, fonts and texts for the cost summary panels; amount labels start at 0 € and several
 * get BeforePrint handlers.
 */
using System.Collections.Generic;
using System.Drawing;

using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.Drawing;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace PRJ_RueckbauDIG_Bericht
{
    public partial class ReportAnlage3_KostenschaetzungStandard : DevExpress.XtraReports.UI.XtraReport, IReportAnlage3_Kostenschaetzung
    {
        /// <summary>
        /// Dpi 254 means coordinates are tenths of a millimetre, so a height of 50F prints as 5 mm.
        /// </summary>
        private void InitializeComponentPart6()
        {
            // 
            // xrLabel73
            // 
            this.xrLabel73.Font = new DXFont("Arial", 9F, DXFontStyle.Bold);
            this.xrLabel73.LocationFloat = new DevExpress.Utils.PointFloat(10F, 0F);
            this.xrLabel73.Name = "xrLabel73";
            this.xrLabel73.Padding = new PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel73.SizeF = new System.Drawing.SizeF(80F, 50F);
            this.xrLabel73.StylePriority.UseBackColor = false;
            this.xrLabel73.StylePriority.UseFont = false;
            this.xrLabel73.StylePriority.UseTextAlignment = false;
            this.xrLabel73.Text = "A3";
            this.xrLabel73.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // GroupFooter3
            // 
            this.GroupFooter3.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten,
            this.xrLabel81});
            this.GroupFooter3.Dpi = 254F;
            this.GroupFooter3.GroupUnion = GroupFooterUnion.WithLastDetail;
            this.GroupFooter3.HeightF = 75F;
            this.GroupFooter3.Name = "GroupFooter3";
            // 
            // lblESKGefaehrlicheAbfaelleKostenSummeDaten
            // 
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.CanGrow = false;
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.Dpi = 254F;
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.Font = new DXFont("Arial", 10F, DXFontStyle.Bold);
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.LocationFloat = new DevExpress.Utils.PointFloat(1600.62F, 0F);
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.Name = "lblESKGefaehrlicheAbfaelleKostenSummeDaten";
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.Padding = new PaddingInfo(5, 11, 0, 0, 254F);
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.SizeF = new System.Drawing.SizeF(223F, 50F);
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.StylePriority.UseBorders = false;
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.StylePriority.UseFont = false;
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.StylePriority.UsePadding = false;
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.StylePriority.UseTextAlignment = false;
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.Text = "0 €";
            this.lblESKGefaehrlicheAbfaelleKostenSummeDaten.TextAlignment = TextAlignment.MiddleRight;
            // 
            // xrLabel81
            // 
            this.xrLabel81.Dpi = 254F;
            this.xrLabel81.LocationFloat = new DevExpress.Utils.PointFloat(881.37F, 0F);
            this.xrLabel81.Name = "xrLabel81";
            this.xrLabel81.Padding = new PaddingInfo(5, 29, 0, 0, 254F);
            this.xrLabel81.SizeF = new System.Drawing.SizeF(717.507F, 50F);
            this.xrLabel81.StylePriority.UsePadding = false;
            this.xrLabel81.StylePriority.UseTextAlignment = false;
            this.xrLabel81.Text = "Kosten Entsorgung - Gebäudeschadstoffe - [€]";
            this.xrLabel81.TextAlignment = TextAlignment.MiddleRight;
            // 
            // drRestVonHaupt
            // 
            this.drRestVonHaupt.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.dbRestVonHaupt});
            this.drRestVonHaupt.Dpi = 254F;
            this.drRestVonHaupt.Level = 3;
            this.drRestVonHaupt.Name = "drRestVonHaupt";
            // 
            // dbRestVonHaupt
            // 
            this.dbRestVonHaupt.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.pnlZusammenfassungKosten,
            this.xrLabel95,
            this.xrLabel88,
            this.pnlRBESKGesamt,
            this.pnlRBSonstigeKosten,
            this.pnlRBEntkernt,
            this.pnlESKEntkernt,
            this.xrLabel74});
            this.dbRestVonHaupt.Dpi = 254F;
            this.dbRestVonHaupt.HeightF = 3049F;
            this.dbRestVonHaupt.Name = "dbRestVonHaupt";
            // 
            // pnlZusammenfassungKosten
            // 
            this.pnlZusammenfassungKosten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.pnlZusammenfassungKosten.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLine4,
            this.lblZusammenfassungKostenGesamtBruttoDaten,
            this.xrLabel115,
            this.xrLabel113,
            this.lblZusammenfassungKostenBBruttoDaten,
            this.lblZusammenfassungKostenBNettoDaten,
            this.lblZusammenfassungKostenABruttoDaten,
            this.xrLabel106,
            this.xrLabel105,
            this.xrLabel104,
            this.xrLabel103,
            this.xrLabel102,
            this.xrLabel101,
            this.xrLabel96,
            this.xrLabel98,
            this.xrLabel99,
            this.lblZusammenfassungKostenANettoDaten,
            this.xrLabel97,
            this.xrLabel110,
            this.xrLabel111,
            this.xrLabel112,
            this.xrLabel114,
            this.xrLine3});
            this.pnlZusammenfassungKosten.Dpi = 254F;
            this.pnlZusammenfassungKosten.LocationFloat = new DevExpress.Utils.PointFloat(100.31F, 2594F);
            this.pnlZusammenfassungKosten.Name = "pnlZusammenfassungKosten";
            this.pnlZusammenfassungKosten.SizeF = new System.Drawing.SizeF(1725.31F, 455F);
            this.pnlZusammenfassungKosten.StylePriority.UseBorders = false;
            // 
            // xrLine4
            // 
            this.xrLine4.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLine4.Dpi = 254F;
            this.xrLine4.LocationFloat = new DevExpress.Utils.PointFloat(3F, 355F);
            this.xrLine4.Name = "xrLine4";
            this.xrLine4.SizeF = new System.Drawing.SizeF(1719F, 10F);
            this.xrLine4.StylePriority.UseBorders = false;
            // 
            // lblZusammenfassungKostenGesamtBruttoDaten
            // 
            this.lblZusammenfassungKostenGesamtBruttoDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblZusammenfassungKostenGesamtBruttoDaten.CanGrow = false;
            this.lblZusammenfassungKostenGesamtBruttoDaten.Dpi = 254F;
            this.lblZusammenfassungKostenGesamtBruttoDaten.Font = new DXFont("Arial", 10F, DXFontStyle.Bold);
            this.lblZusammenfassungKostenGesamtBruttoDaten.LocationFloat = new DevExpress.Utils.PointFloat(1501F, 370.0001F);
            this.lblZusammenfassungKostenGesamtBruttoDaten.Name = "lblZusammenfassungKostenGesamtBruttoDaten";
            this.lblZusammenfassungKostenGesamtBruttoDaten.Padding = new PaddingInfo(5, 11, 0, 0, 254F);
            this.lblZusammenfassungKostenGesamtBruttoDaten.SizeF = new System.Drawing.SizeF(221F, 50F);
            this.lblZusammenfassungKostenGesamtBruttoDaten.StylePriority.UseBorders = false;
            this.lblZusammenfassungKostenGesamtBruttoDaten.StylePriority.UseFont = false;
            this.lblZusammenfassungKostenGesamtBruttoDaten.StylePriority.UsePadding = false;
            this.lblZusammenfassungKostenGesamtBruttoDaten.StylePriority.UseTextAlignment = false;
            this.lblZusammenfassungKostenGesamtBruttoDaten.Text = "0 €";
            this.lblZusammenfassungKostenGesamtBruttoDaten.TextAlignment = TextAlignment.MiddleRight;
            this.lblZusammenfassungKostenGesamtBruttoDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblZusammenfassungKostenGesamtBruttoDaten_BeforePrint);
            // 
            // xrLabel115
            // 
            this.xrLabel115.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel115.Dpi = 254F;
            this.xrLabel115.Font = new DXFont("Arial", 9F);
            this.xrLabel115.LocationFloat = new DevExpress.Utils.PointFloat(1149.69F, 370F);
            this.xrLabel115.Name = "xrLabel115";
            this.xrLabel115.Padding = new PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel115.SizeF = new System.Drawing.SizeF(276.3102F, 50F);
            this.xrLabel115.StylePriority.UseBorders = false;
            this.xrLabel115.StylePriority.UseFont = false;
            this.xrLabel115.StylePriority.UsePadding = false;
            this.xrLabel115.StylePriority.UseTextAlignment = false;
            this.xrLabel115.Text = "Gesamt brutto [€]";
            this.xrLabel115.TextAlignment = TextAlignment.MiddleRight;
            // 
            // xrLabel113
            // 
            this.xrLabel113.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel113.Dpi = 254F;
            this.xrLabel113.Font = new DXFont("Arial", 9F);
            this.xrLabel113.LocationFloat = new DevExpress.Utils.PointFloat(237.75F, 370F);
            this.xrLabel113.Name = "xrLabel113";
            this.xrLabel113.Padding = new PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel113.SizeF = new System.Drawing.SizeF(800F, 50F);
            this.xrLabel113.StylePriority.UseBorders = false;
            this.xrLabel113.StylePriority.UseFont = false;
            this.xrLabel113.StylePriority.UsePadding = false;
            this.xrLabel113.StylePriority.UseTextAlignment = false;
            this.xrLabel113.Text = "Vollständiger Rückbau und Entsorgung";
            this.xrLabel113.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // lblZusammenfassungKostenBBruttoDaten
            // 
            this.lblZusammenfassungKostenBBruttoDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblZusammenfassungKostenBBruttoDaten.CanGrow = false;
            this.lblZusammenfassungKostenBBruttoDaten.Dpi = 254F;
            this.lblZusammenfassungKostenBBruttoDaten.Font = new DXFont("Arial", 10F, DXFontStyle.Bold);
            this.lblZusammenfassungKostenBBruttoDaten.LocationFloat = new DevExpress.Utils.PointFloat(1501F, 300F);
            this.lblZusammenfassungKostenBBruttoDaten.Name = "lblZusammenfassungKostenBBruttoDaten";
            this.lblZusammenfassungKostenBBruttoDaten.Padding = new PaddingInfo(5, 11, 0, 0, 254F);
            this.lblZusammenfassungKostenBBruttoDaten.SizeF = new System.Drawing.SizeF(221F, 50F);
            this.lblZusammenfassungKostenBBruttoDaten.StylePriority.UseBorders = false;
            this.lblZusammenfassungKostenBBruttoDaten.StylePriority.UseFont = false;
            this.lblZusammenfassungKostenBBruttoDaten.StylePriority.UsePadding = false;
            this.lblZusammenfassungKostenBBruttoDaten.StylePriority.UseTextAlignment = false;
            this.lblZusammenfassungKostenBBruttoDaten.Text = "0 €";
            this.lblZusammenfassungKostenBBruttoDaten.TextAlignment = TextAlignment.MiddleRight;
            this.lblZusammenfassungKostenBBruttoDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblZusammenfassungKostenBBruttoDaten_BeforePrint);
            // 
            // lblZusammenfassungKostenBNettoDaten
            // 
            this.lblZusammenfassungKostenBNettoDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblZusammenfassungKostenBNettoDaten.CanGrow = false;
            this.lblZusammenfassungKostenBNettoDaten.Dpi = 254F;
            this.lblZusammenfassungKostenBNettoDaten.Font = new DXFont("Arial", 10F, DXFontStyle.Bold);
            this.lblZusammenfassungKostenBNettoDaten.LocationFloat = new DevExpress.Utils.PointFloat(1501F, 230F);
            this.lblZusammenfassungKostenBNettoDaten.Name = "lblZusammenfassungKostenBNettoDaten";
            this.lblZusammenfassungKostenBNettoDaten.Padding = new PaddingInfo(5, 11, 0, 0, 254F);
            this.lblZusammenfassungKostenBNettoDaten.SizeF = new System.Drawing.SizeF(221F, 50F);
            this.lblZusammenfassungKostenBNettoDaten.StylePriority.UseBorders = false;
            this.lblZusammenfassungKostenBNettoDaten.StylePriority.UseFont = false;
            this.lblZusammenfassungKostenBNettoDaten.StylePriority.UsePadding = false;
            this.lblZusammenfassungKostenBNettoDaten.StylePriority.UseTextAlignment = false;
            this.lblZusammenfassungKostenBNettoDaten.Text = "0 €";
            this.lblZusammenfassungKostenBNettoDaten.TextAlignment = TextAlignment.MiddleRight;
            this.lblZusammenfassungKostenBNettoDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblZusammenfassungKostenBNettoDaten_BeforePrint);
            // 
            // lblZusammenfassungKostenABruttoDaten
            // 
            this.lblZusammenfassungKostenABruttoDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblZusammenfassungKostenABruttoDaten.CanGrow = false;
            this.lblZusammenfassungKostenABruttoDaten.Dpi = 254F;
            this.lblZusammenfassungKostenABruttoDaten.Font = new DXFont("Arial", 10F, DXFontStyle.Bold);
            this.lblZusammenfassungKostenABruttoDaten.LocationFloat = new DevExpress.Utils.PointFloat(1501F, 160F);
            this.lblZusammenfassungKostenABruttoDaten.Name = "lblZusammenfassungKostenABruttoDaten";
            this.lblZusammenfassungKostenABruttoDaten.Padding = new PaddingInfo(5, 11, 0, 0, 254F);
            this.lblZusammenfassungKostenABruttoDaten.SizeF = new System.Drawing.SizeF(221F, 50F);
            this.lblZusammenfassungKostenABruttoDaten.StylePriority.UseBorders = false;
            this.lblZusammenfassungKostenABruttoDaten.StylePriority.UseFont = false;
            this.lblZusammenfassungKostenABruttoDaten.StylePriority.UsePadding = false;
            this.lblZusammenfassungKostenABruttoDaten.StylePriority.UseTextAlignment = false;
            this.lblZusammenfassungKostenABruttoDaten.Text = "0 €";
            this.lblZusammenfassungKostenABruttoDaten.TextAlignment = TextAlignment.MiddleRight;
            this.lblZusammenfassungKostenABruttoDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblZusammenfassungKostenABruttoDaten_BeforePrint);
            // 
            // xrLabel106
            // 
            this.xrLabel106.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel106.Dpi = 254F;
            this.xrLabel106.Font = new DXFont("Arial", 9F);
            this.xrLabel106.LocationFloat = new DevExpress.Utils.PointFloat(1202F, 300.0001F);
            this.xrLabel106.Name = "xrLabel106";
            this.xrLabel106.Padding = new PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel106.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.xrLabel106.StylePriority.UseBorders = false;
            this.xrLabel106.StylePriority.UseFont = false;
            this.xrLabel106.StylePriority.UsePadding = false;
            this.xrLabel106.StylePriority.UseTextAlignment = false;
            this.xrLabel106.Text = "brutto [€]";
            this.xrLabel106.TextAlignment = TextAlignment.MiddleRight;
            // 
            // xrLabel105
            // 
            this.xrLabel105.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel105.Dpi = 254F;
            this.xrLabel105.Font = new DXFont("Arial", 9F);
            this.xrLabel105.LocationFloat = new DevExpress.Utils.PointFloat(1202F, 230F);
            this.xrLabel105.Name = "xrLabel105";
            this.xrLabel105.Padding = new PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel105.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.xrLabel105.StylePriority.UseBorders = false;
            this.xrLabel105.StylePriority.UseFont = false;
            this.xrLabel105.StylePriority.UsePadding = false;
            this.xrLabel105.StylePriority.UseTextAlignment = false;
            this.xrLabel105.Text = "netto [€]";
            this.xrLabel105.TextAlignment = TextAlignment.MiddleRight;
            // 
            // xrLabel104
            // 
            this.xrLabel104.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel104.Dpi = 254F;
            this.xrLabel104.Font = new DXFont("Arial", 9F);
            this.xrLabel104.LocationFloat = new DevExpress.Utils.PointFloat(1202F, 160F);
            this.xrLabel104.Name = "xrLabel104";
            this.xrLabel104.Padding = new PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel104.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.xrLabel104.StylePriority.UseBorders = false;
            this.xrLabel104.StylePriority.UseFont = false;
            this.xrLabel104.StylePriority.UsePadding = false;
            this.xrLabel104.StylePriority.UseTextAlignment = false;
            this.xrLabel104.Text = "brutto [€]";
            this.xrLabel104.TextAlignment = TextAlignment.MiddleRight;
            // 
            // xrLabel103
            // 
            this.xrLabel103.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel103.Dpi = 254F;
            this.xrLabel103.Font = new DXFont("Arial", 9F);
            this.xrLabel103.LocationFloat = new DevExpress.Utils.PointFloat(237.75F, 300F);
            this.xrLabel103.Name = "xrLabel103";
            this.xrLabel103.Padding = new PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel103.SizeF = new System.Drawing.SizeF(800F, 50F);
            this.xrLabel103.StylePriority.UseBorders = false;
            this.xrLabel103.StylePriority.UseFont = false;
            this.xrLabel103.StylePriority.UsePadding = false;
            this.xrLabel103.StylePriority.UseTextAlignment = false;
            this.xrLabel103.Text = "Rückbau und Entsorgung";
            this.xrLabel103.TextAlignment = TextAlignment.MiddleLeft;
            this.xrLabel103.Visible = false;
            // 
            // xrLabel102
            // 
            this.xrLabel102.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel102.Dpi = 254F;
            this.xrLabel102.Font = new DXFont("Arial", 9F);
            this.xrLabel102.LocationFloat = new DevExpress.Utils.PointFloat(237.75F, 230F);
            this.xrLabel102.Name = "xrLabel102";
            this.xrLabel102.Padding = new PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel102.SizeF = new System.Drawing.SizeF(800F, 50F);
            this.xrLabel102.StylePriority.UseBorders = false;
            this.xrLabel102.StylePriority.UseFont = false;
            this.xrLabel102.StylePriority.UsePadding = false;
            this.xrLabel102.StylePriority.UseTextAlignment = false;
            this.xrLabel102.Text = "Rückbau und Entsorgung";
            this.xrLabel102.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel101
            // 
            this.xrLabel101.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel101.Dpi = 254F;
            this.xrLabel101.Font = new DXFont("Arial", 9F);
            this.xrLabel101.LocationFloat = new DevExpress.Utils.PointFloat(237.7504F, 159.9999F);
            this.xrLabel101.Name = "xrLabel101";
            this.xrLabel101.Padding = new PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel101.SizeF = new System.Drawing.SizeF(800F, 50F);
            this.xrLabel101.StylePriority.UseBorders = false;
            this.xrLabel101.StylePriority.UseFont = false;
            this.xrLabel101.StylePriority.UsePadding = false;
            this.xrLabel101.StylePriority.UseTextAlignment = false;
            this.xrLabel101.Text = "Entkernung und Entsorgung";
            this.xrLabel101.TextAlignment = TextAlignment.MiddleLeft;
            this.xrLabel101.Visible = false;
            // 
            // xrLabel96
            // 
            this.xrLabel96.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel96.Dpi = 254F;
            this.xrLabel96.Font = new DXFont("Arial", 9F, DXFontStyle.Bold);
            this.xrLabel96.LocationFloat = new DevExpress.Utils.PointFloat(3F, 3F);
            this.xrLabel96.Name = "xrLabel96";
            this.xrLabel96.Padding = new PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel96.SizeF = new System.Drawing.SizeF(1719F, 50F);
            this.xrLabel96.StylePriority.UseBackColor = false;
            this.xrLabel96.StylePriority.UseFont = false;
            this.xrLabel96.StylePriority.UseTextAlignment = false;
            this.xrLabel96.Text = "Zusammenfassung Kosten";
            this.xrLabel96.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel98
            // 
            this.xrLabel98.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel98.Dpi = 254F;
            this.xrLabel98.Font = new DXFont("Arial", 9F);
            this.xrLabel98.LocationFloat = new DevExpress.Utils.PointFloat(237.7504F, 90F);
            this.xrLabel98.Name = "xrLabel98";
            this.xrLabel98.Padding = new PaddingInfo(11, 0, 0, 0, 254F);
            this.xrLabel98.SizeF = new System.Drawing.SizeF(800F, 50F);
            this.xrLabel98.StylePriority.UseBorders = false;
            this.xrLabel98.StylePriority.UseFont = false;
            this.xrLabel98.StylePriority.UsePadding = false;
            this.xrLabel98.StylePriority.UseTextAlignment = false;
            this.xrLabel98.Text = "Entkernung und Entsorgung";
            this.xrLabel98.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel99
            // 
            this.xrLabel99.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel99.Dpi = 254F;
            this.xrLabel99.Font = new DXFont("Arial", 9F);
            this.xrLabel99.LocationFloat = new DevExpress.Utils.PointFloat(1202F, 90F);
            this.xrLabel99.Name = "xrLabel99";
            this.xrLabel99.Padding = new PaddingInfo(0, 11, 0, 0, 254F);
            this.xrLabel99.SizeF = new System.Drawing.SizeF(224F, 50F);
            this.xrLabel99.StylePriority.UseBorders = false;
            this.xrLabel99.StylePriority.UseFont = false;
            this.xrLabel99.StylePriority.UsePadding = false;
            this.xrLabel99.StylePriority.UseTextAlignment = false;
            this.xrLabel99.Text = "netto [€]";
            this.xrLabel99.TextAlignment = TextAlignment.MiddleRight;
            // 
            // lblZusammenfassungKostenANettoDaten
            // 
            this.lblZusammenfassungKostenANettoDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblZusammenfassungKostenANettoDaten.CanGrow = false;
            this.lblZusammenfassungKostenANettoDaten.Dpi = 254F;
            this.lblZusammenfassungKostenANettoDaten.Font = new DXFont("Arial", 10F, DXFontStyle.Bold);
            this.lblZusammenfassungKostenANettoDaten.LocationFloat = new DevExpress.Utils.PointFloat(1501F, 90F);
            this.lblZusammenfassungKostenANettoDaten.Name = "lblZusammenfassungKostenANettoDaten";
            this.lblZusammenfassungKostenANettoDaten.Padding = new PaddingInfo(5, 11, 0, 0, 254F);
            this.lblZusammenfassungKostenANettoDaten.SizeF = new System.Drawing.SizeF(221F, 50F);
            this.lblZusammenfassungKostenANettoDaten.StylePriority.UseBorders = false;
            this.lblZusammenfassungKostenANettoDaten.StylePriority.UseFont = false;
            this.lblZusammenfassungKostenANettoDaten.StylePriority.UsePadding = false;
            this.lblZusammenfassungKostenANettoDaten.StylePriority.UseTextAlignment = false;
            this.lblZusammenfassungKostenANettoDaten.Text = "0 €";
            this.lblZusammenfassungKostenANettoDaten.TextAlignment = TextAlignment.MiddleRight;
            this.lblZusammenfassungKostenANettoDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblZusammenfassungKostenANettoDaten_BeforePrint);
            // 
            // xrLabel97
            // 
            this.xrLabel97.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel97.Dpi = 254F;
            this.xrLabel97.Font = new DXFont("Arial", 9F, DXFontStyle.Bold);
            this.xrLabel97.LocationFloat = new DevExpress.Utils.PointFloat(3F, 90F);
            this.xrLabel97.Name = "xrLabel97";
            this.xrLabel97.Padding = new PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel97.SizeF = new System.Drawing.SizeF(85F, 50F);
            this.xrLabel97.StylePriority.UseBackColor = false;
            this.xrLabel97.StylePriority.UseFont = false;
            this.xrLabel97.StylePriority.UseTextAlignment = false;
            this.xrLabel97.Text = "A1-4";
            this.xrLabel97.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel110
            // 
            this.xrLabel110.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel110.Dpi = 254F;
            this.xrLabel110.Font = new DXFont("Arial", 9F, DXFontStyle.Bold);
            this.xrLabel110.LocationFloat = new DevExpress.Utils.PointFloat(2.999908F, 159.9998F);
            this.xrLabel110.Name = "xrLabel110";
            this.xrLabel110.Padding = new PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel110.SizeF = new System.Drawing.SizeF(85.00002F, 50.00024F);
            this.xrLabel110.StylePriority.UseBackColor = false;
            this.xrLabel110.StylePriority.UseFont = false;
            this.xrLabel110.StylePriority.UseTextAlignment = false;
            this.xrLabel110.Text = "A1-4";
            this.xrLabel110.TextAlignment = TextAlignment.MiddleLeft;
            this.xrLabel110.Visible = false;
            // 
            // xrLabel111
            // 
            this.xrLabel111.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel111.Dpi = 254F;
            this.xrLabel111.Font = new DXFont("Arial", 9F, DXFontStyle.Bold);
            this.xrLabel111.LocationFloat = new DevExpress.Utils.PointFloat(2.999908F, 230F);
            this.xrLabel111.Name = "xrLabel111";
            this.xrLabel111.Padding = new PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel111.SizeF = new System.Drawing.SizeF(85.00002F, 50F);
            this.xrLabel111.StylePriority.UseBackColor = false;
            this.xrLabel111.StylePriority.UseFont = false;
            this.xrLabel111.StylePriority.UseTextAlignment = false;
            this.xrLabel111.Text = "B5-6";
            this.xrLabel111.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel112
            // 
            this.xrLabel112.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel112.Dpi = 254F;
            this.xrLabel112.Font = new DXFont("Arial", 9F, DXFontStyle.Bold);
            this.xrLabel112.LocationFloat = new DevExpress.Utils.PointFloat(2.999908F, 300.0002F);
            this.xrLabel112.Name = "xrLabel112";
            this.xrLabel112.Padding = new PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel112.SizeF = new System.Drawing.SizeF(85.00002F, 50F);
            this.xrLabel112.StylePriority.UseBackColor = false;
            this.xrLabel112.StylePriority.UseFont = false;
            this.xrLabel112.StylePriority.UseTextAlignment = false;
            this.xrLabel112.Text = "B5-6";
            this.xrLabel112.TextAlignment = TextAlignment.MiddleLeft;
            this.xrLabel112.Visible = false;
            // 
            // xrLabel114
            // 
            this.xrLabel114.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel114.Dpi = 254F;
            this.xrLabel114.Font = new DXFont("Arial", 9F, DXFontStyle.Bold);
            this.xrLabel114.LocationFloat = new DevExpress.Utils.PointFloat(2.999908F, 370F);
            this.xrLabel114.Name = "xrLabel114";
            this.xrLabel114.Padding = new PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel114.SizeF = new System.Drawing.SizeF(84.99992F, 50.00024F);
            this.xrLabel114.StylePriority.UseBackColor = false;
            this.xrLabel114.StylePriority.UseFont = false;
            this.xrLabel114.StylePriority.UseTextAlignment = false;
            this.xrLabel114.Text = "A+B";
            this.xrLabel114.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLine3
            // 
            this.xrLine3.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLine3.Dpi = 254F;
            this.xrLine3.LocationFloat = new DevExpress.Utils.PointFloat(3F, 215F);
            this.xrLine3.Name = "xrLine3";
            this.xrLine3.SizeF = new System.Drawing.SizeF(1719F, 10F);
            this.xrLine3.StylePriority.UseBorders = false;
            // 
            // xrLabel95
            // 
            this.xrLabel95.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel95.Dpi = 254F;
            this.xrLabel95.Font = new DXFont("Arial", 9F, DXFontStyle.Bold);
            this.xrLabel95.LocationFloat = new DevExpress.Utils.PointFloat(10.00004F, 961.9999F);
            this.xrLabel95.Name = "xrLabel95";
            this.xrLabel95.Padding = new PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel95.SizeF = new System.Drawing.SizeF(80F, 50F);
            this.xrLabel95.StylePriority.UseBackColor = false;
            this.xrLabel95.StylePriority.UseFont = false;
            this.xrLabel95.StylePriority.UseTextAlignment = false;
            this.xrLabel95.Text = "B6";
            this.xrLabel95.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel88
            // 
            this.xrLabel88.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel88.Dpi = 254F;
            this.xrLabel88.Font = new DXFont("Arial", 9F, DXFontStyle.Bold);
            this.xrLabel88.LocationFloat = new DevExpress.Utils.PointFloat(10.00004F, 557F);
            this.xrLabel88.Name = "xrLabel88";
            this.xrLabel88.Padding = new PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel88.SizeF = new System.Drawing.SizeF(80F, 50F);
            this.xrLabel88.StylePriority.UseBackColor = false;
            this.xrLabel88.StylePriority.UseFont = false;
            this.xrLabel88.StylePriority.UseTextAlignment = false;
            this.xrLabel88.Text = "B5";
            this.xrLabel88.TextAlignment = TextAlignment.MiddleLeft;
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
            this.pnlRBESKGesamt.LocationFloat = new DevExpress.Utils.PointFloat(100F, 2239F);
            this.pnlRBESKGesamt.Name = "pnlRBESKGesamt";
            this.pnlRBESKGesamt.SizeF = new System.Drawing.SizeF(1726F, 320F);
            // 
            // lblRBESKGesamtKostenMwstKostenDaten
            // 
            this.lblRBESKGesamtKostenMwstKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblRBESKGesamtKostenMwstKostenDaten.CanGrow = false;
            this.lblRBESKGesamtKostenMwstKostenDaten.Dpi = 254F;
            this.lblRBESKGesamtKostenMwstKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1507.18F, 159.9999F);
            this.lblRBESKGesamtKostenMwstKostenDaten.Name = "lblRBESKGesamtKostenMwstKostenDaten";
            this.lblRBESKGesamtKostenMwstKostenDaten.Padding = new PaddingInfo(5, 11, 0, 0, 254F);
            this.lblRBESKGesamtKostenMwstKostenDaten.SizeF = new System.Drawing.SizeF(218.1311F, 50.00024F);
            this.lblRBESKGesamtKostenMwstKostenDaten.StylePriority.UseBorders = false;
            this.lblRBESKGesamtKostenMwstKostenDaten.StylePriority.UsePadding = false;
            this.lblRBESKGesamtKostenMwstKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblRBESKGesamtKostenMwstKostenDaten.Text = "0 €";
            this.lblRBESKGesamtKostenMwstKostenDaten.TextAlignment = TextAlignment.MiddleRight;
            this.lblRBESKGesamtKostenMwstKostenDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblRBESKGesamtKostenMwstKostenDaten_BeforePrint);
            // 
            // xrLabel69
            // 
            this.xrLabel69.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel69.Dpi = 254F;
            this.xrLabel69.Font = new DXFont("Arial", 9F);
            this.xrLabel69.LocationFloat = new DevExpress.Utils.PointFloat(237.7484F, 159.9999F);
            this.xrLabel69.Name = "xrLabel69";
            this.xrLabel69.Padding = new PaddingInfo(0, 30, 0, 0, 254F);
            this.xrLabel69.SizeF = new System.Drawing.SizeF(1264.813F, 50F);
            this.xrLabel69.StylePriority.UseBorders = false;
            this.xrLabel69.StylePriority.UseFont = false;
            this.xrLabel69.StylePriority.UsePadding = false;
            this.xrLabel69.StylePriority.UseTextAlignment = false;
            this.xrLabel69.Text = "19 % MwSt";
            this.xrLabel69.TextAlignment = TextAlignment.MiddleRight;
            // 
            // xrLabel60
            // 
            this.xrLabel60.BackColor = System.Drawing.Color.DarkGray;
            this.xrLabel60.Dpi = 254F;
            this.xrLabel60.Font = new DXFont("Arial", 9F, DXFontStyle.Bold);
            this.xrLabel60.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrLabel60.Name = "xrLabel60";
            this.xrLabel60.Padding = new PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel60.SizeF = new System.Drawing.SizeF(1726F, 50F);
            this.xrLabel60.StylePriority.UseBackColor = false;
            this.xrLabel60.StylePriority.UseFont = false;
            this.xrLabel60.StylePriority.UseTextAlignment = false;
            this.xrLabel60.Text = "Rückbau und Entsorgung gesamtes Gebäude";
            this.xrLabel60.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // lblRBESKGesamtKostenBruttoDaten
            // 
            this.lblRBESKGesamtKostenBruttoDaten.Dpi = 254F;
            this.lblRBESKGesamtKostenBruttoDaten.LocationFloat = new DevExpress.Utils.PointFloat(236.9371F, 245.0001F);
            this.lblRBESKGesamtKostenBruttoDaten.Name = "lblRBESKGesamtKostenBruttoDaten";
            this.lblRBESKGesamtKostenBruttoDaten.Padding = new PaddingInfo(5, 29, 0, 0, 254F);
            this.lblRBESKGesamtKostenBruttoDaten.SizeF = new System.Drawing.SizeF(1265.312F, 50.00049F);
            this.lblRBESKGesamtKostenBruttoDaten.StylePriority.UsePadding = false;
            this.lblRBESKGesamtKostenBruttoDaten.StylePriority.UseTextAlignment = false;
            this.lblRBESKGesamtKostenBruttoDaten.Text = "Kosten Rückbau einschl. Entsorgung und Sonstige Kosten - Gebäude {0} -  brutto [€]";
            this.lblRBESKGesamtKostenBruttoDaten.TextAlignment = TextAlignment.MiddleRight;
            // 
            // lblRBESKGesamtKostenBruttoKostenDaten
            // 
            this.lblRBESKGesamtKostenBruttoKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblRBESKGesamtKostenBruttoKostenDaten.CanGrow = false;
            this.lblRBESKGesamtKostenBruttoKostenDaten.Dpi = 254F;
            this.lblRBESKGesamtKostenBruttoKostenDaten.Font = new DXFont("Arial", 10F, DXFontStyle.Bold);
            this.lblRBESKGesamtKostenBruttoKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1506.37F, 245.0001F);
            this.lblRBESKGesamtKostenBruttoKostenDaten.Name = "lblRBESKGesamtKostenBruttoKostenDaten";
            this.lblRBESKGesamtKostenBruttoKostenDaten.Padding = new PaddingInfo(5, 11, 0, 0, 254F);
            this.lblRBESKGesamtKostenBruttoKostenDaten.SizeF = new System.Drawing.SizeF(218.941F, 50.00049F);
            this.lblRBESKGesamtKostenBruttoKostenDaten.StylePriority.UseBorders = false;
            this.lblRBESKGesamtKostenBruttoKostenDaten.StylePriority.UseFont = false;
            this.lblRBESKGesamtKostenBruttoKostenDaten.StylePriority.UsePadding = false;
            this.lblRBESKGesamtKostenBruttoKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblRBESKGesamtKostenBruttoKostenDaten.Text = "0 €";
            this.lblRBESKGesamtKostenBruttoKostenDaten.TextAlignment = TextAlignment.MiddleRight;
            this.lblRBESKGesamtKostenBruttoKostenDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lblRBESKGesamtKostenBruttoKostenDaten_BeforePrint);
            // 
            // lblRBESKGesamtKostenNettoDaten
            // 
            this.lblRBESKGesamtKostenNettoDaten.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.lblRBESKGesamtKostenNettoDaten.Dpi = 254F;
            this.lblRBESKGesamtKostenNettoDaten.Font = new DXFont("Arial", 9F);
            this.lblRBESKGesamtKostenNettoDaten.LocationFloat = new DevExpress.Utils.PointFloat(236.9371F, 90.43799F);
            this.lblRBESKGesamtKostenNettoDaten.Name = "lblRBESKGesamtKostenNettoDaten";
            this.lblRBESKGesamtKostenNettoDaten.Padding = new PaddingInfo(0, 30, 0, 0, 254F);
            this.lblRBESKGesamtKostenNettoDaten.SizeF = new System.Drawing.SizeF(1264.813F, 50F);
            this.lblRBESKGesamtKostenNettoDaten.StylePriority.UseBorders = false;
            this.lblRBESKGesamtKostenNettoDaten.StylePriority.UseFont = false;
            this.lblRBESKGesamtKostenNettoDaten.StylePriority.UsePadding = false;
            this.lblRBESKGesamtKostenNettoDaten.StylePriority.UseTextAlignment = false;
            this.lblRBESKGesamtKostenNettoDaten.Text = "Kosten Rückbau einschl. Entsorgung und Sonstige Kosten - Gebäude {0} -  netto [€]";
            this.lblRBESKGesamtKostenNettoDaten.TextAlignment = TextAlignment.MiddleRight;
            // 
            // lblRBESKGesamtKostenNettoKostenDaten
            // 
            this.lblRBESKGesamtKostenNettoKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.lblRBESKGesamtKostenNettoKostenDaten.CanGrow = false;
            this.lblRBESKGesamtKostenNettoKostenDaten.Dpi = 254F;
            this.lblRBESKGesamtKostenNettoKostenDaten.Font = new DXFont("Arial", 10F, DXFontStyle.Bold);
            this.lblRBESKGesamtKostenNettoKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(1506.371F, 90.43799F);
            this.lblRBESKGesamtKostenNettoKostenDaten.Name = "lblRBESKGesamtKostenNettoKostenDaten";
            this.lblRBESKGesamtKostenNettoKostenDaten.Padding = new PaddingInfo(5, 11, 0, 0, 254F);
            this.lblRBESKGesamtKostenNettoKostenDaten.SizeF = new System.Drawing.SizeF(218.9401F, 50F);
            this.lblRBESKGesamtKostenNettoKostenDaten.StylePriority.UseBorders = false;
            this.lblRBESKGesamtKostenNettoKostenDaten.StylePriority.UseFont = false;
            this.lblRBESKGesamtKostenNettoKostenDaten.StylePriority.UsePadding = false;
            this.lblRBESKGesamtKostenNettoKostenDaten.StylePriority.UseTextAlignment = false;
            this.lblRBESKGesamtKostenNettoKostenDaten.Text = "0 €";
            this.lblRBESKGesamtKostenNettoKostenDaten.TextAlignment = TextAlignment.MiddleRight;
        }
    }
}
